/*
 * Stands for an operand that carries no value: every evaluation, expansion and ELF call throws
 * NotSupportedException, and only the listing text "A" and the source location are usable, so
 * callers must recognise this type before evaluating an operand.
 */
#region Imports

using System;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Expressions;

#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    class AccumulatorAddressingExpression : IExpression, IElement
    {
        /// <summary>
        /// Only a source location is stored; there is no inner expression to delegate to.
        /// </summary>
        public AccumulatorAddressingExpression(ISrcLoc srcLoc)
        {
            Location = srcLoc;
        }

        #region IExpression Members

        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            throw new NotSupportedException();
        }

        public EvalResult EvalAsNumber(IAssemblingContext context)
        {
            throw new NotSupportedException();
        }

        public EvalResult EvalAsString(IAssemblingContext context)
        {
            throw new NotSupportedException();
        }

        public IElfExpr GetElfExpr(IAssemblingContext context)
        {
            throw new NotSupportedException();
        }

        public IExpression ExpandExpression(IAssemblingContext context)
        {
            throw new NotSupportedException();
        }

        public string ToListingString()
        {
            return "A";
        }

        #endregion

        #region IElement Members

        public ISrcLoc Location { get; set; }

        #endregion
    }
}
