/*
 * Extracts a bit field from an operand by building a shift-and-mask expression tree and forwarding
 * numeric evaluation, expansion and ELF expression building to it. Subclasses supply the tree
 * through GetExpressionImpl and supply their listing text. The tree is rebuilt on every call, so
 * nothing is cached between calls.
 */
using System;
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    abstract class AbstractByteExpression : IExpression
    {
        /// <summary>
        /// The wrapped operand, which subclasses embed in the tree and print inside their listing
        /// text.
        /// </summary>
        protected readonly IExpression Expr;

        protected AbstractByteExpression(ISrcLoc srcLoc, IExpression expr)
        {
            Location = srcLoc;
            Expr = expr;
        }

        public ISrcLoc Location { get; set; }

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            var result = EvalAsNumber(context);
            if (!result.EvalOk)
            {
                return result;
            }

            // Any nonzero field value counts as true, and a failed numeric evaluation is returned
            // unchanged with its message.
            if (result.ResultAsNumber.Number == 0)
            {
                return new EvalResult(false);
            }

            return new EvalResult(true);
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            var expr = GetExpressionImpl();
            return expr.EvalAsNumber(context);
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            // A field value is never a string, so string evaluation always fails with this
            // message.
            var result = new EvalResult();
            result.SetMessage(MessageCode.E11261);
            return result;
        }

        /// <summary>
        /// Expanding returns the expanded shift/mask form, so the extraction is kept
        /// in the expanded form.
        /// </summary>
        public IExpression ExpandExpression(IAssemblingContext context)
        {
            return GetExpressionImpl().ExpandExpression(context);
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            var expr = GetExpressionImpl();
            return expr.GetElfExpr(context);
        }

        public abstract String ToListingString();

        protected abstract IExpression GetExpressionImpl();
    }
}
