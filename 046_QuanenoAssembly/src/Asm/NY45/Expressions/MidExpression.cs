/*
 * Extracts bits 8 to 15 of the operand, its second byte, for MID(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    class MidExpression : AbstractByteExpression
    {
        public MidExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("MID({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // 0x123456 & 0xFF00 = 0x3400, and shifting right by 8 gives 0x34.
            return new RightShiftExpression(Location,
                new NY45NumberExpression(Location, 8),
                new BitAndExpression(Location,
                    new NY45NumberExpression(Location, 0xFF00),
                    Expr));
        }
    }
}
