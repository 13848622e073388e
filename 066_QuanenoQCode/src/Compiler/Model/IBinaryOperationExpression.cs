/*
 * Declares a two-operand expression whose left and right Operands are settable.
 */
namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// QCode 双目运算操作接口
    /// </summary>
    interface IBinaryOperationExpression : IExpression
    {
        Operand Lhs { get; set; }

        Operand Rhs { get; set; }
    }
}
