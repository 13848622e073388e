/*
 * Emits the NY45 left-shift command whose target and first source are Reg8 operands and whose
 * shift count is a plain Reg. Each Reg8 is handled as two halves, found by appending "h" and "l"
 * to its register name. The command receives a page expression and a name for each half, followed
 * by the page and name of the count register. The base class supplies TargetOp, SourceOp1 and
 * SourceOp2.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.NY45.Services;


namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     逻辑左移动指令集
    ///         Reg8 -> Reg8 = Reg8 LShift Reg
    /// </summary>
    internal class AssignReg8LeftShiftRegToReg8 : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg8;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();

            var optSevice = provider.GetService<IOptionService>();
            // Lookups use lowercase suffixes, but the emitted identifiers use uppercase ones. For
            // a target named A, the service is asked for "Ah" and "Al", and the command names "AH"
            // and "AL".
            var regTargetH = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var regTargetL = regService.GetRegisterByName(TargetOp.RegisterValue + "l");
            var reg1 = regService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var reg2 = regService.GetRegisterByName(SourceOp1.RegisterValue + "l");
            // The count register is a plain Reg, so it is looked up by its own name with no
            // suffix.
            var reg3 = regService.GetRegisterByName(SourceOp2.RegisterValue);

            var nyCode = new NyasmCommand("Xi_Xj_LShift_Rk",
                CodegenHelper.AsPageExpression(regTargetH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(regTargetL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(reg1.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(reg2.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(reg3.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));
            return nyCode;
        }
    }
}
