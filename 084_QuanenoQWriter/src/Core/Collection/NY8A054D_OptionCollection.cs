/*
 * Builds the NY8A054D option table from the NY8A054A one. It adds an external input-type option,
 * drops the oscillator-stable and IR-current options, and keeps the NY8A054A titles.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8A054D_OptionCollection : NY8A054A_OptionCollection
    {
        #region Properties

        protected override Abstract_TitleCollection TitleCollection { get; } = new NY8A054A_TitleCollection();

        #endregion Properties

        public NY8A054D_OptionCollection(IBinFile binFile) : base(binFile)
        {
            this[OptionItem.External_INPUT_TYPE] = GenerateOptionResult<Bin.Core.Options.PinType>(OptionItem.External_INPUT_TYPE);

            // Removal runs last, after every base constructor has added its entries. The
            // ContainsKey check skips any name that is not present.
            OptionItem[] neededRemove = new OptionItem[]
            {
                OptionItem.OptionOSCSTABLE,
                OptionItem.OptionIRCURRENT,
            };

            foreach (var op in neededRemove)
            {
                if (ContainsKey(op))
                {
                    Remove(op);
                }
            }
        }
    }
}
