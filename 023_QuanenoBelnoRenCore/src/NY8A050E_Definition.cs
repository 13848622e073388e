/*
 * Runs the NY8A050D option copy first, then forces low-voltage reset to Disable on the target so
 * the base's value is overwritten, and finally passes NY8A050E to AddCompatibleBody.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;

    internal class NY8A050E_Definition : NY8A050D_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            targetMaskRom.LvrSetting = Quaneno.Core.LvrSetting.Disable;
            base.AddCompatibleBody(sourceMaskRom, targetMaskRom, Quaneno.Core.MaskRomId.NY8A050E);
        }
    }
}
