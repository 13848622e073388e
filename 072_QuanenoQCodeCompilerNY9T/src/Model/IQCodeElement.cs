/*
 * Marks any model element that carries a source text location.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
    interface IQCodeElement
    {
        ITextLocation Location { get; }
    }
}
