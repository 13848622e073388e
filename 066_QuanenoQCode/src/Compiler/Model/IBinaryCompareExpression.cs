/*
 * Declares a comparison between two settable Operands that can build the expression giving the
 * opposite result.
 */
namespace Quaneno.QCode.Compiler.Model
{
    interface IBinaryCompareExpression : IExpression
    {
        Operand Op1 { get; set; }

        Operand Op2 { get; set; }

        /// <summary>
        /// 创建一个与自身比较结果相反的另外一个表达式
        /// </summary>
        IBinaryCompareExpression CreateInverseExpression();

    }
}
