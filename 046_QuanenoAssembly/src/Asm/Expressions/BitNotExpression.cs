/*
 * Unary bitwise complement of one operand's integer value. Evaluation, expansion, listing and ELF
 * output all go to the wrapped operand and wrap its result again.
 */
using Quaneno.ElfFormat.Core.Exprs;


namespace Quaneno.Assembly.Asm.Expressions
{
	/// <summary>
	/// ~(NOT)概念
	/// </summary>
	class BitNotExpression : AbstractNumberExpression
	{
        #region Fields

        private readonly IExpression _expr;

        #endregion

        #region Constructors

        public BitNotExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc)
		{
			_expr = expr;
		}

        #endregion

        #region Methods

        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
        	EvalResult eResult = _expr.EvalAsNumber(context);
        	EvalResult result;
        	if (eResult.EvalOk)
        	{
        		// Inverts every bit of the operand's integer Number and keeps the operand's
        		// EvalSymbol with the new value.
        		result = new EvalResult(~eResult.ResultAsNumber.Number, eResult.EvalSymbol);
        	}
        	else
        	{
        		// A failed operand result is returned as it is, so its messages reach the caller
        		// unchanged.
        		result = eResult;
        	}
        	// This checks the operand rather than the result. When evaluation failed, it is the
        	// failed result that gets inspected.
        	if (eResult.ResultAsNumber.IsFloat)
        	{
        		result.SetMessage(MessageCode.E11030);
        	}
        	return result;
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new BitNotExpression(Location, _expr.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return string.Format("~{0}", _expr.ToListingString());
        }
        
        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr expr = _expr.GetElfExpr(context);
            // Success is copied from the operand; the BitNotExpr node wraps the operand's ELF
            // expression whether or not it succeeded.
            return new ElfExpr(new BitNotExpr(expr.Expr), expr.Success);
        }

        #endregion
	}
}
