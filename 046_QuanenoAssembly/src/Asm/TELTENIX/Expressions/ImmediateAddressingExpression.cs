/*
 * Marks an immediate operand: the value comes from the inner expression and the listing prefixes
 * its text with #, as in #10.
 */
#region Imports


#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    class ImmediateAddressingExpression : AbstractAddressingExpression
    {
        public ImmediateAddressingExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return "#" + Expr.ToListingString();
        }
    }
}
