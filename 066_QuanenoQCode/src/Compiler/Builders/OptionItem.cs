using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// An option value that GenericOptionSetter records: the converted value and where its name
    /// and value were written.
    /// </summary>
    internal interface OptionItem
    {
        ITextLocation NameLocation { get; set; }

        object Value { get; set; }

        ITextLocation ValueLocation { get; set; }
    }
}
