/*
 * Extracts bits 12 to 15 of the operand, the high nibble of its second byte, for MID1(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    class Mid1Expression : AbstractByteExpression
    {
        public Mid1Expression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("MID1({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // 0x123456 & 0xF000 = 0x3000, and shifting right by 12 gives 0x3. Only the mask keeps
            // bits 16 and up out of the result.
            return new RightShiftExpression(Location,
                           new NY45NumberExpression(Location, 12),
                           new BitAndExpression(Location,
                               new NY45NumberExpression(Location, 0xF000),
                               Expr));
        }
    }
}
