/*
 * Floating-point expression node. Its listing text is the number in default format for the current
 * culture, e.g. 2.5.
 */
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.NY45.Expressions
{
    /// <summary>
    /// 浮点数表达式节点类。
    /// </summary>
    class NY45FloatExpression : FloatExpression
    {
        public NY45FloatExpression(ISrcLoc srcLoc, double number)
            : base(srcLoc, number)
        {
        }

        public override string ToListingString()
        {
            return string.Format("{0}", Num);
        }
    }
}
