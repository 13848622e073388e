/*
 * Marks an operand used as a plain address value; its listing text is the inner expression
 * unchanged, with no prefix or brackets.
 */
#region Imports


#endregion

namespace Quaneno.Assembly.Asm.TELTENIX.Expressions
{
    class DirectValueAddressingExpression : AbstractAddressingExpression
    {
        public DirectValueAddressingExpression(ISrcLoc srcLoc, IExpression expr) : base(srcLoc, expr)
        {
        }

        public override string ToListingString()
        {
            return Expr.ToListingString();
        }
    }
}
