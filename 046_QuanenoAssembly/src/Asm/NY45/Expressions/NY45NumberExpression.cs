/*
 * Integer expression node listed in lowercase hex with a 0x prefix, e.g. 255 as 0xff. Negative
 * values show their two's complement, e.g. -1 as 0xffffffff.
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    /// <summary>
    /// 数字表达式节点类。
    /// </summary>
    class NY45NumberExpression : NumberExpression
    {
        public NY45NumberExpression(ISrcLoc srcLoc, int number)
            : base(srcLoc, number)
        {
        }

        public override string ToListingString()
        {
            return string.Format("0x{0:x}", Num);
        }
    }
}
