/*
 * Logical exclusive OR over two boolean subexpressions, written as ".xor" in listings. Both sides
 * are always evaluated, left first, and the result is true when their values differ. The ELF form
 * builds both sides into an XOR node that succeeds only when both do.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class BooleanXorExpression : AbstractBoolExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;

        public BooleanXorExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc)
        {
            _lhs = lhs;
            _rhs = rhs;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            EvalResult lEval = _lhs.EvalAsBool(context);
            if (!lEval.EvalOk)
            {
                return lEval;
            }

            EvalResult rEval = _rhs.EvalAsBool(context);
            // XOR cannot short-circuit, so the right side is evaluated whenever the left succeeds,
            // and its error is returned if it fails.
            if (!rEval.EvalOk) 
            {
                return rEval;
            }
            // The truth values are compared with !=. For example, true and false give true, and
            // true and true give false.
            return new EvalResult(lEval.ResultAsBool != rEval.ResultAsBool);
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr lhsExpr = _lhs.GetElfExpr(context);
            IElfExpr rhsExpr = _rhs.GetElfExpr(context);
            return new ElfExpr(new xelf.Exprs.BoolXorExpr(lhsExpr.Expr, rhsExpr.Expr), lhsExpr.Success && rhsExpr.Success);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs is passed first to match the constructor's parameter order.
            return new BooleanXorExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return string.Format("{0} .xor {1}", _lhs.ToListingString(), _rhs.ToListingString());
        }
    }
}
