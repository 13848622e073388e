/*
 * Result of turning an expression into ELF form: the expression and whether the conversion
 * succeeded.
 */
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.Expressions
{
    internal interface IElfExpr
    {
        IExpr Expr { get; }

        bool Success { get; }
    }
}
