/*
 * Runs the full NY8A051F option copy, then passes NY8A051H to AddCompatibleBody using the freshly
 * rebuilt target history.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;

    internal class NY8A051H_Definition : NY8A051F_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            base.AddCompatibleBody(sourceMaskRom, targetMaskRom, Quaneno.Core.MaskRomId.NY8A051H);
        }
    }
}
