/*
 * Extends the NY8A054E option copy with the timer HRC and CCP options, which keep their source
 * values only when copying from NY8A054D2.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    class NY8A054E1_Definition : NY8A054E_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            targetMaskRom.Use_TMx_HRC = MaskRomId.NY8A054D2 == sourceMaskRom.Id ? sourceMaskRom.Use_TMx_HRC : OptionSwitch.Disable;
            targetMaskRom.CCPFunction = MaskRomId.NY8A054D2 == sourceMaskRom.Id ? sourceMaskRom.CCPFunction : OptionSwitch.Disable;
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            // Must follow the base call, which replaces the target's CompatibleBodyHistory with a
            // copy of the source's.
            AddCompatibleBody(sourceMaskRom, targetMaskRom, MaskRomId.NY8A054D2);
        }
    }
}
