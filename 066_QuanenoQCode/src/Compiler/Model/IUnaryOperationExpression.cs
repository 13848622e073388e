namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// QCode 单目运算操作接口
    /// </summary>
    interface IUnaryOperationExpression : IExpression
    {
        /// <summary>
        /// Single operand the unary operation acts on.
        /// </summary>
        Operand Op { get; set; }
    }
}
