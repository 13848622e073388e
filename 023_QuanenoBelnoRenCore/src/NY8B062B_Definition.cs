/*
 * Copies option settings from a source mask ROM object onto a target for the NY8B062B definition,
 * mostly as straight field-by-field assignments. Two steps differ. The LVR voltage is passed
 * through the inherited LvrVoltageConvert with the target's Id. The compatibility history and the
 * per-pin pull-high map are rebuilt as new collections, so the target does not share them with the
 * source. Any target field not assigned here keeps the value it already had.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    class NY8B062B_Definition : Abstract_Quaneno_Body_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            // Builds a new list of new tuples, so a later addition to the target's history leaves
            // the source's list unchanged; an empty source history gives an empty list.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory.Select(item => Tuple.Create(item.Item1, item.Item2)).ToList();
            //被拷貝當目標MaskRom
            //是拷貝来源的**Option規劃

            //系統相關
            targetMaskRom.HighOsc = sourceMaskRom.HighOsc;
            targetMaskRom.LowOsc = sourceMaskRom.LowOsc;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            targetMaskRom.IrcFreq = sourceMaskRom.IrcFreq;
            targetMaskRom.InstructionClock = sourceMaskRom.InstructionClock;
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;
            targetMaskRom.LvrControlInHaltMode = sourceMaskRom.LvrControlInHaltMode;
            // Not copied as is: the source voltage is converted against the target's Id, so the
            // stored value can differ from the source's.
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtEvent = sourceMaskRom.WdtEvent;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;
            targetMaskRom.NoiseFilter = sourceMaskRom.NoiseFilter;

            //效能
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;
            targetMaskRom.IrCurrect = sourceMaskRom.IrCurrect;

            //功能相關
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;

            //Input規劃
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;

            //接線
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            targetMaskRom.ELxtBuildInCap = sourceMaskRom.ELxtBuildInCap;
            targetMaskRom.Pwm1Pwm2AtDefaultLocation = sourceMaskRom.Pwm1Pwm2AtDefaultLocation;

            //IO接線
            targetMaskRom.PinsPhr = new Dictionary<MicronPort, PullHighR>();
            foreach (var item in sourceMaskRom.PinsPhr)
            {
                targetMaskRom.PinsPhr.Add(item.Key, item.Value);
            }
        }
    }
}
