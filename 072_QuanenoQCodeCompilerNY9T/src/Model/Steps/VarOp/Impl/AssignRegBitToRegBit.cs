/*
 * Copies a bit of one plain register into a bit of another with one Ri@n_Rj@n command. Each
 * register is looked up once by name for its page. The command then receives page, name and bit
 * index for the target, followed by the same three for the source.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 寄存器位赋值到1位寄存器上
    /// </summary>
    internal class AssignRegBitToRegBit : AbstractSingleOperandAssignCommand
    {
        /// <summary>
        /// 要求目标操作数类型：寄存器位
        /// </summary>
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER_BIT;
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

            // The target lookup is used only for its page. The name and bit index come straight
            // from the operand.
            var ttargetreg = regService.GetRegisterByName(TargetOp.RegisterValue);
            
            // The source is resolved the same way, independently of the target, so the two
            // registers may sit on different pages.
            var reg = regService.GetRegisterByName(SourceOp.RegisterValue);

            return new NyasmCommand("Ri@n_Rj@n", CodegenHelper.AsPageExpression(ttargetreg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
        }
    }
}
