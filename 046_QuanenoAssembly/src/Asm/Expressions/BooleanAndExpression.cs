/*
 * Logical AND "&&" over two boolean subexpressions. Evaluation runs left to right and stops at the
 * first failure or false value. The ELF form always builds both sides and is marked successful
 * only when both are.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class BooleanAndExpression : AbstractBoolExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;

        public BooleanAndExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc)
        {
            _lhs = lhs;
            _rhs = rhs;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            // An error on the left is returned as is, and the right side is never evaluated.
            EvalResult lEval = _lhs.EvalAsBool(context);
            if (!lEval.EvalOk)
            {
                return lEval;
            }
            // Short-circuits here: a false left yields false without evaluating the right, so an
            // error on the right is never reported in that case.
            if (!lEval.ResultAsBool)
            {
                return new EvalResult(false);
            }

            EvalResult rEval = _rhs.EvalAsBool(context);
            if (!rEval.EvalOk)
            {
                return rEval;
            }
            return new EvalResult(rEval.ResultAsBool);
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr lhsExpr = _lhs.GetElfExpr(context);
            IElfExpr rhsExpr = _rhs.GetElfExpr(context);
            // The success flag is the AND of both sides' flags, so one failed side marks the whole
            // node as failed.
            return new ElfExpr(new xelf.Exprs.BoolAndExpr(lhsExpr.Expr, rhsExpr.Expr), lhsExpr.Success && rhsExpr.Success);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs is passed first to match the constructor's parameter order.
            return new BooleanAndExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }


        public override string ToListingString()
        {
            return string.Format("{0}&&{1}", _lhs.ToListingString(), _rhs.ToListingString());
        }
    }
}
