/*
 * Generates one Ri_Data_SUB_Rj command that sets a plain register to a numeric constant minus
 * another plain register. Unlike the 8-bit variant, each register is looked up once under its own
 * name. The command therefore carries a single page and name pair for the target and for the
 * source, with the constant between them.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 给寄存器赋值为 常数-寄存器
    /// </summary>
    internal class AssignDataSubRegToReg : AbstractBinaryOperandAssignCommand
    {
        /// <summary>
        /// 必须赋值具有的目标类型
        /// </summary>
        public override NY9TSymbolType RequiredTargetType => NY9TSymbolType.REGISTER;

        /// <summary>
        /// 第一个子项的类型要求
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp1Type
        { get; }

        /// <summary>
        /// 第二个子项的类型要求 只能是寄存器
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER;


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();

            // The lookup is used only for its page. The register name passed to the command is the
            // one written in the source.
            var ttargetreg = regService.GetRegisterByName(TargetOp.RegisterValue);
            

            var sourcereg2 = regService.GetRegisterByName(SourceOp2.RegisterValue);
            

            // The operand order is target page, target name, constant, source page, source name.
            return new NyasmCommand("Ri_Data_SUB_Rj", CodegenHelper.AsPageExpression(ttargetreg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.NumberValue),
                CodegenHelper.AsPageExpression(sourcereg2.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }
    }
}
