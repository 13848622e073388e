/*
 * Extracts bits 0 to 3 of the operand, its low nibble, for LOW0(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    internal class Low0Expression : AbstractByteExpression
    {
        public Low0Expression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("LOW0({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // No shift is needed because the field starts at bit 0: 0x123456 & 0x0F = 0x6.
            return new BitAndExpression(Location,
                    new NY45NumberExpression(Location, 0x0F),
                    Expr);
        }
    }
}
