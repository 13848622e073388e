/*
 * Extracts bits 0 to 7 of the operand, its low byte, for LOW(...).
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    class LowExpression : AbstractByteExpression
    {
        public LowExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return string.Format("LOW({0})", Expr.ToListingString());
        }

        protected override IExpression GetExpressionImpl()
        {
            // This is a plain mask with no shift: 0x123456 & 0xFF = 0x56.
            return new BitAndExpression(Location,
                new NY45NumberExpression(Location, 0xFF),
                Expr);
        }
    }
}
