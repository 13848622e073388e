/*
 * Extracts bits 20 to 23 of the operand, the high nibble of its third byte, for HIGH1(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    internal class High1Expression : AbstractByteExpression
    {
        public High1Expression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("HIGH1({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // 0x123456 >> 20 = 0x1, and masking with 0x0F gives 0x1. The mask drops bits above 23,
            // so 0x1F00000 gives 0xF.
            return new BitAndExpression(Location,
                new NY45NumberExpression(Location, 0x0F),
                new RightShiftExpression(Location,
                    new NY45NumberExpression(Location, 20),
                    Expr));
        }
    }
}
