/*
 * Wraps one operand expression and returns its absolute value, keeping whether the operand is a
 * float or an integer. A failed evaluation is passed on unchanged. Expansion, ELF output and
 * listing each go to the operand and wrap the result again in an abs form.
 */
using System;

namespace Quaneno.Assembly.Asm.Expressions
{
	/// <summary>
	/// 絕對值表示法
	/// </summary>
	class AbsExpression : AbstractNumberExpression
	{
        private readonly IExpression _expr;

        public AbsExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc)
        {
            _expr = expr; 
        }

        public override EvalResult EvalAsNumber(IAssemblingContext context)
        {
            EvalResult result = _expr.EvalAsNumber(context);
            if (!result.EvalOk)
            {
                return result;
            }
            // Float operands use the floating-point overload, so abs(-2.5) gives 2.5 and is not
            // cut to an integer; any other operand uses its integer Number, e.g. -7 gives 7.
            if (result.ResultAsNumber.IsFloat)
            {
                return new EvalResult(System.Math.Abs(result.ResultAsNumber.Float), null);
            }
            return new EvalResult(System.Math.Abs(result.ResultAsNumber.Number), null);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            return new AbsExpression(Location, _expr.ExpandExpression(context));
        }
        
        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr expr = _expr.GetElfExpr(context);
            return new ElfExpr(new ElfFormat.Core.Exprs.AbsExpr(expr.Expr), expr.Success);
        }
        
        public override string ToListingString()
        {
            return string.Format("abs({0})", _expr.ToListingString());
        }
    }
}
