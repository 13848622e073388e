/*
 * Runs the NY8A054D option copy, then also carries over the Schmit option for this body.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    class NY8A054E_Definition : NY8A054D_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            targetMaskRom.Schmit = sourceMaskRom.Schmit;
        }
    }
}
