/*
 * Represents a plus between two operands. Unlike the number base classes, it implements
 * IExpression directly, so it can both add numbers and join strings. Numeric and string evaluation
 * each evaluate the left operand before the right and return the first failure unchanged. Boolean
 * evaluation reuses the numeric sum, and ELF output, expansion and listing recurse into both
 * operands.
 */
using Quaneno.ElfFormat.Core.Exprs;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm.Expressions
{
    /// <summary>
    /// 加號表示法
	/// Plus sign notation
    /// </summary>
    class AddExpression : IExpression
    {
        private readonly IExpression _rhs;
        private readonly IExpression _lhs;
        
        /// <summary>
        /// Operands are taken right first, then left, which is the order ExpandExpression uses when
        /// it rebuilds the node.
        /// </summary>
        public AddExpression(ISrcLoc srcLoc, IExpression rhs, IExpression lhs)
        {
            _rhs = rhs;
            _lhs = lhs;
            Location = srcLoc;
        }
        
        public EvalResult EvalAsBool(IAssemblingContext context)
        {
            EvalResult eResult = EvalAsNumber(context);
            if (!eResult.EvalOk)
            {
                return eResult;
            }
            // The sum is true only when its Number is strictly positive; for example 2 + (-3)
            // gives -1, which reads as false.
            return new EvalResult(eResult.ResultAsNumber.Number > 0);
        }

        public EvalResult EvalAsNumber(IAssemblingContext context) 
        {
            EvalResult leftResult = _lhs.EvalAsNumber(context);
            if (!leftResult.EvalOk)
            {
                return leftResult;
            }
            EvalResult rightResult = _rhs.EvalAsNumber(context);
            if (!rightResult.EvalOk)
            {
                return rightResult;
            }
            // The + operator on the two AsmNumber values gives the sum, and both operand results
            // are passed along with it.
            return new EvalResult(leftResult.ResultAsNumber + rightResult.ResultAsNumber, leftResult, rightResult);
        }

        public EvalResult EvalAsString(IAssemblingContext context) 
        {
            EvalResult leftResult = _lhs.EvalAsString(context);
            if (!leftResult.EvalOk)
            {
                return leftResult;
            }
            EvalResult rightResult = _rhs.EvalAsString(context);
            if (!rightResult.EvalOk)
            {
                return rightResult;
            }
            // String results are joined left then right; for example "ab" and "cd" give "abcd".
            return new EvalResult(leftResult.ResultAsString + rightResult.ResultAsString);
        }

        public IElfExpr GetElfExpr(IAssemblingContext context) 
        {
            IElfExpr lhsR = _lhs.GetElfExpr(context);
            IElfExpr rhsR = _rhs.GetElfExpr(context);
            // Success is true only if both operand ELF expressions succeeded; the AddExpr node is
            // built in either case.
            return new ElfExpr(new AddExpr(lhsR.Expr, rhsR.Expr), lhsR.Success && rhsR.Success);
        }

        /// <summary>
        /// Like the other expressions, this one returns a copy with its operands expanded.
        /// </summary>
        public IExpression ExpandExpression(IAssemblingContext context) 
        {
            return new AddExpression(Location, _rhs.ExpandExpression(context), _lhs.ExpandExpression(context));
        }

        public string ToListingString()
        {
            string op = "+";
            return string.Format("{0}{1}{2}", _lhs.ToListingString(), op, _rhs.ToListingString());
        }

        public ISrcLoc Location { get; set; }
    }
}
