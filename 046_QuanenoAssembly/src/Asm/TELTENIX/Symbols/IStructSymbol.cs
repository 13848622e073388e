/*
 * Struct symbol that resolves a member name to its offset as an evaluation result.
 */
using Quaneno.Assembly.Asm.TELTENIX.Statements;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.TELTENIX.Symbols
{   
    internal interface IStructSymbol : ISymbol
    {
        EvalResult GetOffset(string item);
    }
}
