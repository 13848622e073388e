/*
 * Inherits the NY8B062E body constants and overrides only PinOptions, passing the base options
 * through OptionsRemoveSynthesis with ComparatorInput.
 */
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY8B061E_BodyConstants : NY8B062E_BodyConstants
    {
        public override OptionItem[] PinOptions { get { return OptionsRemoveSynthesis(base.PinOptions, OptionItem.ComparatorInput); } }
    }

}
