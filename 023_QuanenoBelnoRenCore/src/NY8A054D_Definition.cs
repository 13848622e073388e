/*
 * Copies this body's option settings from a source NY8MaskRom onto a target as its override of
 * OptionSetting. NY8A054E_Definition, and through it NY8A054E1_Definition, run this method before
 * adding their own options. Options are copied as they are, except the LVR voltage, which the
 * inherited LvrVoltageConvert converts for the target's Id. The compatible-body history and the
 * pin pull-high map are rebuilt as new collections, so the two ROMs do not share them. Unlike
 * NY8A054A_Definition, it copies Int1AtPb1 and leaves out noise filter and IR current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core
{
    class NY8A054D_Definition : Abstract_Quaneno_Body_Definition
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
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
            targetMaskRom.InputVoltagePbHighLevel = sourceMaskRom.InputVoltagePbHighLevel;
            targetMaskRom.InputVoltagePbLowLevel = sourceMaskRom.InputVoltagePbLowLevel;
            targetMaskRom.Int1AtPb1 = sourceMaskRom.Int1AtPb1;

            // Replacing the map also drops any entries the target held before, so the target ends
            // with exactly the source's keys.
            targetMaskRom.PinsPhr = new Dictionary<MicronPort, PullHighR>();
            foreach (var item in sourceMaskRom.PinsPhr) targetMaskRom.PinsPhr.Add(item.Key, item.Value);
        }
    }
}
