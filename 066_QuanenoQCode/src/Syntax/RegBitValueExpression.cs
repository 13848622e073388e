/*
 * Pairs a register operand, the first PrimitiveExpression child, with a value list, the first
 * ArrayExpression child; either one is null when absent.
 */
using System.Linq;

namespace Quaneno.QCode.Syntax
{
    public class RegBitValueExpression : Node, IExpression
    {
        public PrimitiveExpression RegExpr
        {
            get
            {
                return Children.OfType<PrimitiveExpression>().FirstOrDefault();
            }
        }

        public ArrayExpression ValueExpr
        {
            get
            {
                return Children.OfType<ArrayExpression>().FirstOrDefault();
            }
        }
    }

}
