/*
 * Extends the NY8A050E option copy by setting LvrSetting straight from the source, narrowing the
 * allowed LVR voltages and recording NY8A051A_E in the compatible-body history.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;
    using System.Linq;

    /// <summary>
    /// 対象型番:NY8A050E1
    /// </summary>
    internal class NY8A050E1_Definition : NY8A050E_Definition {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            // Runs after the base copy, so the target keeps the source's LvrSetting whatever the
            // base call assigned.
            targetMaskRom.LvrSetting = sourceMaskRom.LvrSetting;

            this.AddCompatibleBody(sourceMaskRom, targetMaskRom, MaskRomId.NY8A051A_E);
        }

        protected override LvrVoltage LvrVoltageConvert(MaskRomId targetId, LvrVoltage voltage) {
            var targetVoltage = base.LvrVoltageConvert(targetId, voltage);
            // Applied to the inherited result: V3p0, V2p7 and V2p0 all become V2p4, and any other
            // value passes through unchanged.
            if (new[] { LvrVoltage.V3p0, LvrVoltage.V2p7, LvrVoltage.V2p0 }.Any(item => item == targetVoltage)) targetVoltage = LvrVoltage.V2p4;
            return targetVoltage;
        }
    }
}
