/*
 * Marks an operand indexed by X; evaluation uses the inner value and the listing prints expr,X,
 * such as table,X.
 */
namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class XIndexedAddressingExpression : AbstractAddressingExpression
    {
        public XIndexedAddressingExpression(ISrcLoc srcLoc, IExpression expr)
            : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("{0},X", Expr.ToListingString());
        }
    }
}
