/*
 * Marks an X-indexed indirect operand: the value comes from the inner expression and the listing
 * prints (expr,X), such as (ptr,X).
 */
namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class XIndexedIndirectAddressingExpression : AbstractAddressingExpression
    {
        public XIndexedIndirectAddressingExpression(ISrcLoc srcLoc, IExpression expr)
            : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("({0},X)", Expr.ToListingString());
        }
    }
}
