/*
 * Pairs a generated ELF expression with a success flag, which defaults to true when omitted.
 */
using ielf = Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.Expressions
{
    class ElfExpr : IElfExpr
    {
        public ElfExpr(ielf.IExpr expr, bool success = true)
        {
            Expr = expr;
            Success = success;
        }

        public ielf.IExpr Expr { get; set; }

        public bool Success { get; private set; }
    }
}
