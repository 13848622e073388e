/*
 * Copies a bit of a plain register into a bit of an 8-bit register. The target is split into its h
 * and l halves for two page lookups, and the source register is looked up once. One Xi@n_Rj@n
 * command receives the target's two pairs and bit index, then the source page, name and bit index.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 寄存器位赋值到8位寄存器上
    /// </summary>
    internal class AssignRegBitToReg8Bit : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 要求目标操作数类型：8位寄存器
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER8_BIT;
        /// <summary>
        /// 要求源操作数类型：寄存器位数据
        /// </summary>
        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.REGISTER_BIT;

        /// <summary>
        /// 代码生成
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Both target halves are resolved, and the bit index alone identifies which bit is
            // written.
            var ttargetregh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var ttargetregl = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            // A plain source register needs only one page.
            var reg = regService.GetRegisterByName(SourceOp.RegisterValue);

            // The target section has five arguments and the source section has three. The target
            // names use lowercase suffixes, the same spelling as the lookups.
            return new NyasmCommand("Xi@n_Rj@n", CodegenHelper.AsPageExpression(ttargetregh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(ttargetregl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
        }
    }
}
