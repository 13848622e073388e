/*
 * An expression element that evaluates in an assembling context as a bool, number or string, each
 * giving an EvalResult. It can also convert to an ELF expression, expand itself, and render as
 * listing text.
 */
using System;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.ElfFormat;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm
{
    interface IExpression : IElement
    {
        EvalResult EvalAsBool(IAssemblingContext context);

        EvalResult EvalAsNumber(IAssemblingContext context);

        EvalResult EvalAsString(IAssemblingContext context);

        IElfExpr GetElfExpr(IAssemblingContext context);

        IExpression ExpandExpression(IAssemblingContext context);

        String ToListingString();
    }
}
