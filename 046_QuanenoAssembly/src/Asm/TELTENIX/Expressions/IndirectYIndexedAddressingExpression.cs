/*
 * Marks an indirect operand indexed by Y: evaluation uses the inner value, and the listing prints
 * it as (expr),Y, such as (ptr),Y.
 */
namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    internal class IndirectYIndexedAddressingExpression : AbstractAddressingExpression
    {
        public IndirectYIndexedAddressingExpression(ISrcLoc srcLoc, IExpression expr)
            : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("({0}),Y", Expr.ToListingString());
        }
    }
}
