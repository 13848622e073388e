/*
 * Starts from the pin option list of NY8B062D_BodyConstants and passes it, with ComparatorInput,
 * to OptionsRemoveSynthesis.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    class NY8B061D_BodyConstants : NY8B062D_BodyConstants
    {
        public override OptionItem[] PinOptions
        {
            get
            {
                return OptionsRemoveSynthesis(base.PinOptions, new[] { OptionItem.ComparatorInput });
            }
        }
    }
}
