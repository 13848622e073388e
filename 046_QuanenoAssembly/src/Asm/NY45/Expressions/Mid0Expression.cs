/*
 * Extracts bits 8 to 11 of the operand, the low nibble of its second byte, for MID0(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    internal class Mid0Expression : AbstractByteExpression
    {
        public Mid0Expression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("MID0({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // 0x123456 & 0xF00 = 0x400, and shifting right by 8 gives 0x4.
            return new RightShiftExpression(Location,
                new NY45NumberExpression(Location, 8),
                new BitAndExpression(Location,
                    new NY45NumberExpression(Location, 0xF00),
                    Expr));
        }
    }
}
