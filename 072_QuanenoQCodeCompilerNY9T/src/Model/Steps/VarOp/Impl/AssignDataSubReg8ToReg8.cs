/*
 * Generates one Xi_Data_SUB_Xj command that sets an 8-bit register to a numeric constant minus
 * another 8-bit register. Each 8-bit register is handled as a high half and a low half. Codegen
 * finds the page of each half through the register service by appending "h" and "l" to the
 * register name. It then passes a page and name pair for every half, with the constant placed
 * between the target pairs and the source pairs. The three overridden properties declare the
 * operand types the step requires: an 8-bit register target, a number, and an 8-bit register.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 给寄存器8赋值为 常数-寄存器8
    /// </summary>
    internal class AssignDataSubReg8ToReg8 : AbstractBinaryOperandAssignCommand
    {
        /// <summary>
        /// 必须赋值具有的目标类型
        /// </summary>
        public override NY9TSymbolType RequiredTargetType => NY9TSymbolType.REGISTER8;

        /// <summary>
        /// 第一个子项的类型要求
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp1Type
        { get; } = NY9TSymbolType.NUMBER;

        /// <summary>
        /// 第二个子项的类型要求 只能是寄存器
        /// </summary>
        public override NY9TSymbolType RequiredSourceOp2Type { get; } = NY9TSymbolType.REGISTER8;
                

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var regService = provider.GetService<IRegisterService>();

            // Each half is looked up as a separate register with its own page. For a target
            // written as x0, the lookups are x0h and x0l.
            var ttargetregh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var ttargetregl = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            // The source register is split the same way, so the step resolves four register
            // lookups in all.
            var sourcereg2h = regService.GetRegisterByName(SourceOp2.RegisterValue + "h");
            var sourcereg2l = regService.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // The arguments go out in this order: target high page and name, target low page and
            // name, the constant, source high page and name, then source low page and name.
            return new NyasmCommand("Xi_Data_SUB_Xj", CodegenHelper.AsPageExpression(ttargetregh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(ttargetregl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsExpression(SourceOp1.NumberValue),
                CodegenHelper.AsPageExpression(sourcereg2h.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourcereg2l.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "L")
                );
        }
    }
}
