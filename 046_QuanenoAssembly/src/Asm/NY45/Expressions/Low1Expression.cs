/*
 * Extracts bits 4 to 7 of the operand, the high nibble of its low byte, for LOW1(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    class Low1Expression : AbstractByteExpression
    {
        public Low1Expression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("LOW1({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // 0x123456 & 0xF0 = 0x50, and shifting right by 4 gives 0x5. Masking before the shift
            // keeps higher bits out of the result.
            return new RightShiftExpression(Location,
                           new NY45NumberExpression(Location, 4),
                           new BitAndExpression(Location,
                               new NY45NumberExpression(Location, 0xF0),
                               Expr));
        }
    }
}
