/*
 * Marks an indirect operand; evaluation uses the inner expression's value, and the listing wraps
 * its text in parentheses, such as (ptr).
 */
#region Imports


#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    class IndirectAddressingExpression : AbstractAddressingExpression
    {
        public IndirectAddressingExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("({0})", Expr.ToListingString());
        }
    }
}
