/*
 * Extracts bits 16 to 23 of the operand, its third byte, for HIGH(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    class HighExpression : AbstractByteExpression
    {
        public HighExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("HIGH({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // It masks first and then shifts: 0x123456 & 0xFF0000 = 0x120000, and shifting right
            // by 16 gives 0x12. The mask clears any bits above 23.
            return new RightShiftExpression(Location,
                new NY45NumberExpression(Location, 16),
                new BitAndExpression(Location,
                    new NY45NumberExpression(Location, 0xFF0000),
                    Expr));
        }
    }
}
