/*
 * Marks an operand indexed by Y; evaluation uses the inner value and the listing prints expr,Y,
 * such as table,Y.
 */
namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class YIndexedAddressingExpression : AbstractAddressingExpression
    {
        public YIndexedAddressingExpression(ISrcLoc srcLoc, IExpression expr)
            : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("{0},Y", Expr.ToListingString());
        }
    }
}
