/*
 * Parsed expression that a context can evaluate as a bool, a number or a string. It can also be
 * turned into an ELF expression, expanded, or printed for the listing.
 */
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.Expressions
{
    internal interface IExpression : IElement
    {
        EvalResult EvalAsBool(IAssemblingContext context);

        EvalResult EvalAsNumber(IAssemblingContext context);

        EvalResult EvalAsString(IAssemblingContext context);

        IElfExpr GetElfExpr(IAssemblingContext context);

        IExpression ExpandExpression(IAssemblingContext context);

        string ToListingString();
    }
}
