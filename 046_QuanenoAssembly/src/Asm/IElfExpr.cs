/*
 * Pairs an ELF expression with a flag that tells whether building it succeeded.
 */
using Quaneno.ElfFormat;


namespace Quaneno.Assembly.Asm
{
    internal interface IElfExpr
    {
        Quaneno.ElfFormat.IExpr Expr
        {
            get;
        }

        bool Success
        {
            get;
        }
    }
}
