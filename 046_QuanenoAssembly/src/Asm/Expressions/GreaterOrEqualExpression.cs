/*
 * Greater-or-equal ">=" over two numeric subexpressions. The left side is evaluated first, then
 * the right, and the first error is returned. The result comes from AsmNumber's >= operator, and
 * the ELF form is built as NOT(lhs < rhs).
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class GreaterOrEqualExpression : AbstractBoolExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;

        public GreaterOrEqualExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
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
            if (!rEval.EvalOk)
            {
                return rEval;
            }
            // The comparison uses AsmNumber's >= operator directly, not the negated less-than used
            // for ELF.
            return new EvalResult(lEval.ResultAsNumber >= rEval.ResultAsNumber);
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr lhsExpr = _lhs.GetElfExpr(context);
            IElfExpr rhsExpr = _rhs.GetElfExpr(context);
            // NOT(lhs < rhs) gives the same truth as lhs >= rhs for ordinary values. With 5 and 5,
            // 5 < 5 is false, so the node yields true.
            return new ElfExpr(new xelf.Exprs.BoolNotExpr(new xelf.Exprs.BoolLessExpr(lhsExpr.Expr, rhsExpr.Expr)), lhsExpr.Success && rhsExpr.Success);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs is passed first to match the constructor's parameter order.
            return new GreaterOrEqualExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }


        public override string ToListingString()
        {
            return string.Format("{0}>={1}", _lhs.ToListingString(), _rhs.ToListingString());
        }
    }
}
