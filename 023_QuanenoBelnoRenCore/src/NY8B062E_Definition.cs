/*
 * Copies the same option fields as the NY8B062D definition, plus Schmit. NY8B062F1_Definition
 * derives from this class and calls this OptionSetting as its base step, so a change here also
 * changes what the F1 path transfers. Like D, it leaves LVR halt-mode control, the noise filter,
 * IR current and the pull-high map untouched on the target.
 */
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    class NY8B062E_Definition : Abstract_Quaneno_Body_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            // Rebuilt as a new list of new tuples so the target never shares the source's list; an
            // empty history stays empty.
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
            // Converted for the target's Id rather than copied, so the result can differ from the
            // source's voltage.
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtEvent = sourceMaskRom.WdtEvent;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;

            //效能
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;

            //功能相關
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;

            //Input規劃
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
            // Schmit is the one field this definition copies that the D definition does not.
            targetMaskRom.Schmit = sourceMaskRom.Schmit;
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
        }
    }
}
