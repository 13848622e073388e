/*
 * Extracts bits 16 to 19 of the operand, the low nibble of its third byte, for HIGH0(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    class High0Expression : AbstractByteExpression
    {
        public High0Expression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("HIGH0({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // It shifts first and then masks: 0x123456 >> 16 = 0x12, and 0x12 & 0x0F = 0x2.
            return new BitAndExpression(Location,
                new NY45NumberExpression(Location, 0x0F),
                new RightShiftExpression(Location,
                    new NY45NumberExpression(Location, 16),
                    Expr));
        }
    }
}
