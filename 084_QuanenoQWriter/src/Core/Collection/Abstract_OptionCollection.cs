/*
 * Reads each chip option from an IBinFile and wraps it with the rule and the title set that a
 * subclass supplies. Subclasses then store the result through the inherited indexer.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;

namespace Quaneno.QWriter.Core.Collection
{
    internal abstract class Abstract_OptionCollection : Abstract_GlobalOptionCollection
    {
        private readonly IBinFile _binFile;
        /// <summary>
        /// Overrides set this in an auto-property initializer. C# runs that initializer before base
        /// constructors, so the GenerateOptionResult calls made in those constructors already see
        /// the override.
        /// </summary>
        protected abstract Dictionary<OptionItem, IRule> Rules { get; }
        protected abstract Abstract_TitleCollection TitleCollection { get; }

        protected Abstract_OptionCollection(IBinFile binFile)
        {
            _binFile = binFile;
        }

        protected OptionResult<T> GenerateOptionResult<T>(OptionItem option)
        {
            var result = _binFile.TryGetOption<T>(option, out var opt);
            return new OptionResult<T>(
                result ? opt : null,
                option,
                Rules.ContainsKey(option) ? Rules[option] : null,
                TitleCollection
            );
        }
    }
}
