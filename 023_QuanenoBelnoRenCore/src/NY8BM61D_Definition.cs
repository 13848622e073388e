/*
 * Copies option settings from a source mask ROM onto a target for the NY8BM61D definition, and
 * serves as the base step of NY8BM62D_Definition. Besides the fields the NY8B062 definitions
 * share, it carries PwmMappingBody, LvrControlInHaltMode, NoiseFilter and Schmit. It never writes
 * IrCurrect, ELxtBuildInCap, Pwm1Pwm2AtDefaultLocation or the pull-high map, which keep their
 * prior target values.
 */
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    class NY8BM61D_Definition : Abstract_Quaneno_Body_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            // A new list of new tuples, so the target never holds the source's list instance; an
            // empty history gives an empty list.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory.Select(item => Tuple.Create(item.Item1, item.Item2)).ToList();
            //被拷貝當目標MaskRom
            //是拷貝来源的**Option規劃

            targetMaskRom.PwmMappingBody = sourceMaskRom.PwmMappingBody;

            //系統相關
            targetMaskRom.HighOsc = sourceMaskRom.HighOsc;
            targetMaskRom.LowOsc = sourceMaskRom.LowOsc;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            targetMaskRom.IrcFreq = sourceMaskRom.IrcFreq;
            targetMaskRom.InstructionClock = sourceMaskRom.InstructionClock;
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;
            targetMaskRom.LvrControlInHaltMode = sourceMaskRom.LvrControlInHaltMode;
            // Converted against the target's Id instead of copied, so the stored voltage can
            // differ from the source's.
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtEvent = sourceMaskRom.WdtEvent;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;

            //因為3D 沒有該設定(源碼更改過)
            //所以對於2D的設定
            targetMaskRom.NoiseFilter = sourceMaskRom.NoiseFilter;

            //效能
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;

            //功能相關
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.Schmit = sourceMaskRom.Schmit;

            //Input規劃
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;

            //接線
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            targetMaskRom.ExCkiSyncMode = sourceMaskRom.ExCkiSyncMode;
        }
    }
}
