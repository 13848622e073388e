/*
 * Copies one plain register into another with a single Ri_Rj command. Each register is looked up
 * once by name for its page. The command carries the target's page and name followed by the
 * source's page and name.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 原始类型：寄存器赋值到寄存器
    /// </summary>
    internal class AssignRegToReg : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 赋值目标：只能是寄存器
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER;

        /// <summary>
        /// 赋值源：只能是寄存器
        /// </summary>
        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER;

        /// <summary>
        /// 代码生成
        /// </summary>
        /// <param name="provider">服务提供程序</param>
        /// <returns>Nyasm中间语言</returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            // The two lookups are independent, so target and source may be on different pages, and
            // each page is passed separately.
            var reg = regService.GetRegisterByName(TargetOp.RegisterValue);
            var sourceReg = regService.GetRegisterByName(SourceOp.RegisterValue);
            // Target operands come first, then source operands, each as a page followed by the
            // name as written.
            return new NyasmCommand("Ri_Rj", CodegenHelper.AsPageExpression(reg.Page), CodegenHelper.AsExpression(TargetOp.RegisterValue), CodegenHelper.AsPageExpression(sourceReg.Page), CodegenHelper.AsExpression(SourceOp.RegisterValue));
        }
    }
}
