using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QWriter.Core.Collection
{
    /// <summary>
    /// Stores NY8A051C options.
    /// </summary>
    internal class NY8A051C_OptionCollection : Base_NY8A051C_OptionCollection
    {
        /// <inheritdoc />
        protected override Abstract_TitleCollection TitleCollection { get; } = new NY8A051A_TitleCollection();

        /// <inheritdoc />
        protected override System.Collections.Generic.Dictionary<OptionItem, IRule> Rules { get; } = new NY8A051C_RuleCollection();

        /// <summary>
        /// Creates <see cref="NY8A051C_OptionCollection"/> instance.
        /// </summary>
        /// <param name="binFile"></param>
        public NY8A051C_OptionCollection(IBinFile binFile) : base(binFile)
        {
        }
    }
}
