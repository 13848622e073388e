/*
 * Takes a source and target NY8MaskRom for option settings, and also a source and target
 * NY8MicronPin for pin option settings.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core
{
    internal interface IQuaneno_Body_Definition
    {
        #region Methods

        void OptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom);

        void PinOptionSetting(NY8MaskRom sourceMaskRom, NY8MaskRom targetMaskRom, NY8MicronPin sourcePin, NY8MicronPin targetPin);

        #endregion Methods
    }
}
