/*
 * Copies this body's option settings from a source NY8MaskRom onto a target as its override of
 * OptionSetting. Options go across unchanged, except the LVR voltage, which the inherited
 * LvrVoltageConvert converts for the target's Id. The compatible-body history and the pin
 * pull-high map are rebuilt as new collections, so the two ROMs never share them. The option set
 * matches NY8A054A_Definition's, except that Timer16BitMode is added and neither the general nor
 * the port-B input voltage levels are copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    class NY8A056A_Definition : Abstract_Quaneno_Body_Definition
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
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            // Copied without the Id check that NY8A053E_Definition applies to Timer10BitMode, so
            // it keeps the source's value for any source body.
            targetMaskRom.Timer16BitMode = sourceMaskRom.Timer16BitMode;
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            
            targetMaskRom.PinsPhr = new Dictionary<MicronPort, PullHighR>();
            foreach (var item in sourceMaskRom.PinsPhr) targetMaskRom.PinsPhr.Add(item.Key, item.Value);
        }
    }
}
