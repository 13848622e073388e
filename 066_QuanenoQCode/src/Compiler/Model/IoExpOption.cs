using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// An option of the I/O expander section.
    /// </summary>
    internal class IoExpOption : OptionItem
    {
        public ITextLocation NameLocation { get; set; }

        public object Value { get; set; }

        public ITextLocation ValueLocation { get; set; }
    }
}
