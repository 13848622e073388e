/*
 * Sets Use_TMx_HRC and HighXTFreq before running the NY8A051F copy; that copy never assigns these
 * two fields, so their values survive it.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;

    internal class NY8A051J_Definition : NY8A051F_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            targetMaskRom.Use_TMx_HRC = sourceMaskRom.Use_TMx_HRC;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            base.OptionSetting(sourceMaskRom, targetMaskRom);
        }
    }
}
