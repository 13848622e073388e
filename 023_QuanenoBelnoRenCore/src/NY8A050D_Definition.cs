/*
 * Copies the source mask ROM's option values onto the target one field by field. The LVR voltage
 * is the one value that passes through the overridable conversion, and the compatible-body history
 * is rebuilt as a new list.
 */
using Quaneno.Core;
using System;
using System.Linq;

namespace Quaneno.BelnoRen.Core {
    /// <summary>
    /// 対象型番:NY8A050D
    /// 対象型番:NY8A050F
    /// 対象型番:NY8A050E
    /// 対象型番:NY8A050E1
    /// 対象型番:NY8A050J
    /// </summary>
    internal class NY8A050D_Definition : Abstract_Quaneno_Body_Definition {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {

            // Builds a new list of new tuples from the source items. Later additions to the
            // target's history, such as those made by AddCompatibleBody, therefore never reach the
            // source's list.
            targetMaskRom.CompatibleBodyHistory = sourceMaskRom.CompatibleBodyHistory
                .Select(item => Tuple.Create(item.Item1, item.Item2)).ToList();
            targetMaskRom.IrcFreq = sourceMaskRom.IrcFreq;
            targetMaskRom.InstructionClock = sourceMaskRom.InstructionClock;
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;
            // Goes through the virtual conversion, so a subclass override decides the voltage.
            // With the base rule, a V4p2 source for a target not listed in NOT_V42_BODY yields
            // V4p0.
            targetMaskRom.LvrVoltage = LvrVoltageConvert(targetMaskRom.Id, sourceMaskRom.LvrVoltage);
            targetMaskRom.VddVoltage = sourceMaskRom.VddVoltage;
            targetMaskRom.TrimSetting = sourceMaskRom.TrimSetting;
            targetMaskRom.Wdt = sourceMaskRom.Wdt;
            targetMaskRom.WdtTimeBase = sourceMaskRom.WdtTimeBase;
            targetMaskRom.StartUpTime = sourceMaskRom.StartUpTime;
            targetMaskRom.Timer0Source = sourceMaskRom.Timer0Source;
            targetMaskRom.PowerOnClock = sourceMaskRom.PowerOnClock;
            targetMaskRom.ReadIoSource = sourceMaskRom.ReadIoSource;
            targetMaskRom.Schmit = sourceMaskRom.Schmit;
            targetMaskRom.InputVoltageHighLevel = sourceMaskRom.InputVoltageHighLevel;
            targetMaskRom.InputVoltageLowLevel = sourceMaskRom.InputVoltageLowLevel;
        }
    }
}
