using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// QCode 预约语方法
    /// </summary>
    interface IReservedMethodExpression : IExpression
    {
        /// <summary>
        /// 参数
        /// </summary>
        IEnumerable<Operand> Arguments { get; }

    }
}
