/*
 * Copies option settings from a source mask ROM onto a target for the NY8B062D definition, field
 * by field. It writes fewer fields than the B and BM61D definitions. LvrControlInHaltMode,
 * NoiseFilter, IrCurrect, ELxtBuildInCap, Pwm1Pwm2AtDefaultLocation and the pull-high map are
 * never assigned, so the target keeps its prior values for them.
 */
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.BelnoRen.Core
{
    class NY8B062D_Definition : Abstract_Quaneno_Body_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            // A separate list of new tuples, so the target never holds the source's list instance.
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
            // The only value that is reshaped: it is converted against the target's Id through the
            // inherited LvrVoltageConvert instead of being copied.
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
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
        }
    }
}
