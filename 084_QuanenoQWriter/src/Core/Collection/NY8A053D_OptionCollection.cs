/*
 * Like NY8A053B, uses NY8A053B rules for every option, base ones included, on top of the NY8A053C
 * set, but adds only the two IR source pin options.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8A053D options.
    /// </summary>
    internal class NY8A053D_OptionCollection : NY8A053C_OptionCollection
    {
        /// <inheritdoc />
        protected override System.Collections.Generic.Dictionary<OptionItem, IRule> Rules { get; } = new NY8A053B_RuleCollection();

        /// <summary>
        /// Creates <see cref="NY8A053D_OptionCollection"/> instance.
        /// </summary>
        /// <param name="binFile"></param>
        public NY8A053D_OptionCollection(IBinFile binFile) : base(binFile)
        {
            // Both ports are read as PinType; no SleepMode or IrCurrent entry is added here.
            this[OptionItem.Port_D_IrSource] = GenerateOptionResult<PinType>(OptionItem.Port_D_IrSource);
            this[OptionItem.Port_E_IrSource] = GenerateOptionResult<PinType>(OptionItem.Port_E_IrSource);
        }
    }
}
