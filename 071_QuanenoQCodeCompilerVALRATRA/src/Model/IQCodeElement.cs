/*
 * Marks a model element that carries a settable location in the source text.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    internal interface IQCodeElement
    {
        ITextLocation Location { get; set; }
    }
}
