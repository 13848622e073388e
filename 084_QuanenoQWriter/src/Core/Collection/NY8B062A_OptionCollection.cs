/*
 * Reuses all NY8B071A options and rules but swaps in the NY8A054A title set, which the base
 * constructor's reads also see, then adds AcupadCapacitance.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    internal class NY8B062A_OptionCollection : NY8B071A_OptionCollection
    {
        protected override Abstract_TitleCollection TitleCollection { get; } = new NY8A054A_TitleCollection();

        public NY8B062A_OptionCollection(IBinFile binFile) : base(binFile)
        {
            this[OptionItem.AcupadCapacitance] = GenerateOptionResult<Capacitance>(OptionItem.AcupadCapacitance);
        }
    }
}
