/*
 * Builds on the NY8A053C collection and swaps in NY8A053B rules. Because Rules is virtual and set
 * before any constructor body runs, those rules apply to every option read, including those read
 * in the base constructors.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8A053B options.
    /// </summary>
    internal class NY8A053B_OptionCollection : NY8A053C_OptionCollection
    {
        /// <inheritdoc />
        protected override System.Collections.Generic.Dictionary<OptionItem, IRule> Rules { get; } = new NY8A053B_RuleCollection();

        /// <summary>
        /// Creates <see cref="NY8A053B_OptionCollection"/> instance.
        /// </summary>
        /// <param name="binFile"></param>
        public NY8A053B_OptionCollection(IBinFile binFile) : base(binFile)
        {
            // Adds SleepMode, the IR current setting and the IR source pins for ports D and E.
            // NY8A053D adds the same two port entries but not SleepMode or IrCurrent.
            this[OptionItem.SleepMode] = GenerateOptionResult<SwitchType>(OptionItem.SleepMode);
            this[OptionItem.IrCurrent] = GenerateOptionResult<IrCurrentType>(OptionItem.IrCurrent);
            this[OptionItem.Port_D_IrSource] = GenerateOptionResult<PinType>(OptionItem.Port_D_IrSource);
            this[OptionItem.Port_E_IrSource] = GenerateOptionResult<PinType>(OptionItem.Port_E_IrSource);
        }
    }
}
