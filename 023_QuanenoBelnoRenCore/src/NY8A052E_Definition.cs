/*
 * Runs the NY8A053D option copy, then copies Timer10BitMode and Schmit from the source. Last, it
 * forces LvrSetting to Disable, overwriting whatever value the base copy set.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;

    internal class NY8A052E_Definition : NY8A053D_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            targetMaskRom.Timer10BitMode = sourceMaskRom.Timer10BitMode;
            targetMaskRom.Schmit = sourceMaskRom.Schmit;
            targetMaskRom.LvrSetting = Quaneno.Core.LvrSetting.Disable;
        }
    }
}
