/*
 * Runs the NY8A053D option copy, then adds the Timer10BitMode and Schmit options for this body.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    class NY8A053E_Definition : NY8A053D_Definition
    {
        public override void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom)
        {
            base.OptionSetting(sourceMaskRom, targetMaskRom);
            // Only a same-Id copy keeps the timer mode; coming from any other body resets it to
            // Disable.
            targetMaskRom.Timer10BitMode = (sourceMaskRom.Id == targetMaskRom.Id) ? sourceMaskRom.Timer10BitMode : OptionSwitch.Disable;
            targetMaskRom.Schmit = sourceMaskRom.Schmit;
        }
    }
}
