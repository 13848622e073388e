/*
 * Copies the timer clock, oscillator and low-speed crystal fields, then runs the NY8A051F copy.
 * The base copy assigns none of these seven fields, so they keep their values. NY8A051L derives
 * from this class and overrides Use_TMx_HRC after the copy has run.
 */
namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;

    internal class NY8A051K_Definition : NY8A051F_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            targetMaskRom.Use_TMx_HRC = sourceMaskRom.Use_TMx_HRC;
            targetMaskRom.HighOsc = sourceMaskRom.HighOsc;
            targetMaskRom.LowOsc = sourceMaskRom.LowOsc;
            targetMaskRom.HighXTFreq = sourceMaskRom.HighXTFreq;
            targetMaskRom.LXtalCurrentEnhance = sourceMaskRom.LXtalCurrentEnhance;
            targetMaskRom.ELxtBuildInCap = sourceMaskRom.ELxtBuildInCap;
            targetMaskRom.Xtl32KSpeedUp = sourceMaskRom.Xtl32KSpeedUp;
            base.OptionSetting(sourceMaskRom, targetMaskRom);
        }
    }
}
