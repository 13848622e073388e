/*
 * Inequality test "!=" that compares as strings when both operands are string expressions, and as
 * numbers otherwise. If either side fails, its error is returned, with the left side's error
 * taking priority. The ELF form is built as NOT(lhs == rhs) and succeeds only when both operand
 * forms do.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    class NotEqualExpression : AbstractBoolExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;

        public NotEqualExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc)
        {
            _lhs = lhs;
            _rhs = rhs;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            // Both operands must implement IStringExpression for the string path, so a string
            // against a number is compared numerically.
            if (_lhs is IStringExpression && _rhs is IStringExpression )
            {
                // Both strings are evaluated before either result is checked, so both evaluations
                // run even when the left one fails.
                EvalResult lStrEval = _lhs.EvalAsString(context);
                EvalResult rStrEval = _rhs.EvalAsString(context);
                if (!lStrEval.EvalOk)
                {
                    return lStrEval;
                }
                if (!rStrEval.EvalOk)
                {
                    return rStrEval;
                }
                // C# string != is ordinal and case-sensitive, so "ab" and "AB" count as unequal.
                return new EvalResult(lStrEval.ResultAsString != rStrEval.ResultAsString);
            }
            
            // Both sides are evaluated before errors are checked, as on the string path.
            EvalResult lEval = _lhs.EvalAsNumber(context);
            EvalResult rEval = _rhs.EvalAsNumber(context);

            if (!lEval.EvalOk)
            {
                return lEval;
            }
            if (!rEval.EvalOk)
            {
                return rEval;
            }
           
            return new EvalResult(lEval.ResultAsNumber != rEval.ResultAsNumber);    
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr lhsExpr = _lhs.GetElfExpr(context);
            IElfExpr rhsExpr = _rhs.GetElfExpr(context);
            // The ELF form is negated equality, so with 4 and 4 the inner node is true and the
            // result is false.
            return new ElfExpr(new xelf.Exprs.BoolNotExpr(new xelf.Exprs.BoolEqualExpr(lhsExpr.Expr, rhsExpr.Expr)), lhsExpr.Success && rhsExpr.Success);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs goes first to match the constructor's parameter order.
            return new NotEqualExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return string.Format("{0}!={1}",_lhs.ToListingString(), _rhs.ToListingString());
        }
    }
}
