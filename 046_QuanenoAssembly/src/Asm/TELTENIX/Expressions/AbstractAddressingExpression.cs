/*
 * Base for operand wrappers whose subclass type records the addressing mode while the wrapped
 * expression supplies the value. Numeric evaluation, ELF expression building and expansion all
 * pass straight to the inner expression; only the listing text, written by each subclass, shows
 * the mode.
 */
#region Imports

using System;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Expressions;

#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    abstract class AbstractAddressingExpression : IExpression, IElement
    {
        public IExpression Expr;

        protected AbstractAddressingExpression(ISrcLoc srcLoc, IExpression expr)
        {
            Location = srcLoc;
            Expr = expr;
        }
        #region IExpression Members

        /// <summary>
        /// Boolean use throws, whereas string use below returns a result carrying E11261.
        /// </summary>
        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            throw new System.NotSupportedException("Addressing expression does not support EvalAsBool()");
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            return Expr.EvalAsNumber(context);
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            var result = new EvalResult();
            result.SetMessage(Quaneno.Assembly.MessageCode.E11261); // expression not suppport.
            return result;
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            return Expr.GetElfExpr(context);
        }

        /// <summary>
        /// Returns the expanded inner expression, not a new wrapper, so the addressing mode is not
        /// kept in the result.
        /// </summary>
        public IExpression ExpandExpression(IAssemblingContext context)
        {
            return Expr.ExpandExpression(context);
        }

        public abstract string ToListingString();

        #endregion

        #region IElement Members

        public ISrcLoc Location { get; set; }

        #endregion
    }
}
