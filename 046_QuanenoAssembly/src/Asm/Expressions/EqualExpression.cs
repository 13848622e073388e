/*
 * Equality test "=" that compares as strings when both operands are string expressions, and as
 * numbers otherwise. If either side fails, its error is returned, with the left side's error
 * taking priority. The ELF form is an equality node that succeeds only when both operand forms do.
 */
using ielf = Quaneno.ElfFormat;
using xelf = Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Asm.Expressions
{
    internal class EqualExpression : AbstractBoolExpression
    {
        private readonly IExpression _lhs;
        private readonly IExpression _rhs;

        public EqualExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
            : base(srcLoc)
        {
            _lhs = lhs;
            _rhs = rhs;
        }

        public override EvalResult EvalAsBool(IAssemblingContext context)
        {
            
            EvalResult lEval;
            EvalResult rEval;

            // The string path needs both operands to implement IStringExpression, so a string
            // compared with a number takes the numeric path.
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
                // C# string == is ordinal and case-sensitive, so "ab" and "AB" compare as
                // different.
                return new EvalResult(lStrEval.ResultAsString == rStrEval.ResultAsString);
            }
            
            // As on the string path, both sides are evaluated before any error is checked.
            lEval = _lhs.EvalAsNumber(context);
            rEval = _rhs.EvalAsNumber(context);

            if (!lEval.EvalOk)
            {
                return lEval;
            }
            if (!rEval.EvalOk)
            {
                return rEval;
            }
           
            // The comparison uses AsmNumber's == operator.
            return new EvalResult(rEval.ResultAsNumber == lEval.ResultAsNumber);    
        }

        public override IElfExpr GetElfExpr(IAssemblingContext context)
        {
            IElfExpr lhsExpr = _lhs.GetElfExpr(context);
            IElfExpr rhsExpr = _rhs.GetElfExpr(context);
            return new ElfExpr(new xelf.Exprs.BoolEqualExpr(lhsExpr.Expr, rhsExpr.Expr), lhsExpr.Success && rhsExpr.Success);
        }

        public override IExpression ExpandExpression(IAssemblingContext context)
        {
            // The expanded rhs is passed first to match the constructor's parameter order.
            return new EqualExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }

        public override string ToListingString()
        {
            return string.Format("{0}={1}",_lhs.ToListingString(), _rhs.ToListingString());
        }
    }
}
