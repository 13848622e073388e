/*
 * Strict greater-than ">" over two numeric subexpressions. The left side is evaluated first, and
 * if it fails its error is returned before the right side is evaluated. The result comes from
 * AsmNumber's > operator. The ELF form is a greater-than node that succeeds only when both operand
 * forms do.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    internal class GreaterExpression : AbstractBoolExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;

        public GreaterExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc)
        {
            _lhs = lhs;
            _rhs = rhs;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            EvalResult lEval = _lhs.EvalAsNumber(context);
            if (!lEval.EvalOk)
            {
                return lEval;
            }

            EvalResult rEval = _rhs.EvalAsNumber(context);
            // This point is reached only when the left side succeeded; an error on the right is
            // returned as is.
            if (!rEval.EvalOk) {
                return rEval;
            }
            return new EvalResult(lEval.ResultAsNumber > rEval.ResultAsNumber);
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr lhsExpr = _lhs.GetElfExpr(context);
            IElfExpr rhsExpr = _rhs.GetElfExpr(context);
            return new ElfExpr(new xelf.Exprs.BoolGreaterExpr(lhsExpr.Expr, rhsExpr.Expr), lhsExpr.Success && rhsExpr.Success);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs goes first to match the constructor's parameter order.
            return new GreaterExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }


        public override string ToListingString()
        {
            return string.Format("{0}>{1}", _lhs.ToListingString(), _rhs.ToListingString());
        }
    }
}
