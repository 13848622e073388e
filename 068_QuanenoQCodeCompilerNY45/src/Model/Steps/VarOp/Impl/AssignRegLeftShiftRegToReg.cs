/*
 * Emits the NY45 Ri_Rj_LShift_Rk command: a plain Reg target receives a plain Reg source shifted
 * left by the value of a third plain Reg. All three registers are looked up by name, each giving
 * the page that precedes its name in the arguments. The operands come from the base class.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     逻辑左移动指令集
    ///         Reg -> Reg = Reg LShift Reg
    /// </summary>
    internal class AssignRegLeftShiftRegToReg : AbstractBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Reg;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Reg;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();

            var optSevice = provider.GetService<IOptionService>();
            // Each register is looked up without a suffix, unlike the Reg8 variants, which split
            // into h and l halves.
            var reg1 = regService.GetRegisterByName(TargetOp.RegisterValue);
            var reg2 = regService.GetRegisterByName(SourceOp1.RegisterValue);
            var reg3 = regService.GetRegisterByName(SourceOp2.RegisterValue);

            // There are six arguments, as page-and-name pairs for target, source and shift-count
            // register, in that order.
            var nyCode = new NyasmCommand("Ri_Rj_LShift_Rk",
                CodegenHelper.AsPageExpression(reg1.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(reg2.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsPageExpression(reg3.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));
            return nyCode;
        }
    }
}
