namespace Quaneno.BelnoRen.Core {
    using Quaneno.Core;

    /// <summary>
    /// Use_TMx_HRC is kept only when the source is NY8A052F_2; for any other source it is forced to
    /// Disable.
    /// </summary>
    internal class NY8A051L_Definition : NY8A051K_Definition {
        
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom) {
            
            // The K base assigns Use_TMx_HRC from the source, so the forced value is set after it.
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            targetMaskRom.Use_TMx_HRC = (sourceMaskRom.Id != Quaneno.Core.MaskRomId.NY8A052F_2) ? Quaneno.Core.OptionSwitch.Disable : sourceMaskRom.Use_TMx_HRC;
            base.AddCompatibleBody(sourceMaskRom, targetMaskRom, Quaneno.Core.MaskRomId.NY8A052F_2);
        }
    }
}
