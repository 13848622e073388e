/*
 * Copies this body's option settings from a source NY8MaskRom onto a target as its override of
 * OptionSetting. Most options are copied as they are, but the LVR voltage is converted through the
 * inherited LvrVoltageConvert for the target's Id. The compatible-body history and the pin
 * pull-high map are rebuilt as new collections rather than shared. Compared with
 * NY8A053D_Definition, it also carries noise filter, IR current and the separate port-B input
 * levels, and it leaves out the PWM and buzzer pin options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    class NY8A054A_Definition : Abstract_Quaneno_Body_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            //initialize new CompatibleBodyHistory record.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory.Select(item => Tuple.Create(item.Item1, item.Item2)).ToList();
            targetMaskRom.HighOsc = sourceMaskRom.HighOsc;
            targetMaskRom.LowOsc = sourceMaskRom.LowOsc;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            targetMaskRom.IrcFreq = sourceMaskRom.IrcFreq;
            targetMaskRom.InstructionClock = sourceMaskRom.InstructionClock;
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;
            // Converted for the target's Id rather than copied, so the stored value depends on
            // which body receives it.
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtEvent = sourceMaskRom.WdtEvent;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;
            targetMaskRom.NoiseFilter = sourceMaskRom.NoiseFilter;
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;
            targetMaskRom.IrCurrect = sourceMaskRom.IrCurrect;
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
            targetMaskRom.InputVoltagePbHighLevel = sourceMaskRom.InputVoltagePbHighLevel;
            targetMaskRom.InputVoltagePbLowLevel = sourceMaskRom.InputVoltagePbLowLevel;
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            // A fresh dictionary filled entry by entry keeps the target's pull-high map separate
            // from the source's map.
            targetMaskRom.PinsPhr = new Dictionary<MicronPort, PullHighR>();
            foreach (var item in sourceMaskRom.PinsPhr) targetMaskRom.PinsPhr.Add(item.Key, item.Value);
        }
    }
}
