/*
 * Runs the NY8A051H copy, which already passes NY8A051H to AddCompatibleBody, and then passes
 * NY8A051H1 as well.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;

    internal class NY8A051H1_Definition : NY8A051H_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            base.AddCompatibleBody(sourceMaskRom, targetMaskRom, Quaneno.Core.MaskRomId.NY8A051H1);
        }
    }
}
