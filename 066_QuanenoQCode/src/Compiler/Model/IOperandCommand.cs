using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// 操作数命令
    /// </summary>
    interface IOperandCommand
    {
        /// <summary>
        /// 是否支持
        /// </summary>
        bool Supports(IExpression target);

        /// <summary>
        /// 创建对象的副本
        /// </summary>
        IOperandCommand CreateInstance(IExpression target);

        /// <summary>
        /// 搜集信息
        /// </summary>
        void CollectInformation(IServiceProvider provider);

        /// <summary>
        /// 校验指令
        /// </summary>
        void Validate(IErrorCollect ec, IServiceProvider provider);

        /// <summary>
        /// 代码生成
        /// </summary>
        INyasmCode Codegen(IServiceProvider provider);
    }
}
