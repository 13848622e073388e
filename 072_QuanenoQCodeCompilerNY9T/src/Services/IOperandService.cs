using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// 〔初始化asm操作数范围,获取操作数定义场景〕
    /// - 验证对<see cref="NY9TOperand.StateNames"/>的使用是否合法；
    /// - 如果pattern仅包含state names，则当作`匹配所有pattern`考虑(pattern默认为1)。
    /// - 针对`code:segment`的`rom address`属性，需要修改调用compile函数时的内存起始地址。
    /// </summary>
    interface IOperandService
    {
        /// <summary>
        /// Finds where an operand is defined; this is the setup step that comes before
        /// validateOperand.
        /// </summary>
        void findOperand(NY9TOperand op);

        /// <summary>
        /// 📌验证用法、参数、符号解析、最大最小值等。(见模块文档)
        /// </summary>
        void validateOperand(IErrorCollect ec,NY9TOperand operand);
    }
}
