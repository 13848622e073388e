/*
 * A statement command that starts with an operand, returns no value, and turns into INyasmCode
 * through a service provider.
 */
using System;

using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// 以操作数开头的操作语句的指令
    /// 注：这里不同于IExpression,它没有返回值
    /// </summary>
    interface IOperandSentenceCommand
    {
        INyasmCode Codegen(IServiceProvider provider);
    }
}
