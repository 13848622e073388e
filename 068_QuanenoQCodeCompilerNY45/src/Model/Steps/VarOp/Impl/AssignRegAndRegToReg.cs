/*
 * Generates Ri_Rj_AND_Rk, where the target and both sources are 4-bit registers. Each of the three
 * registers is resolved through the register service so its page can be emitted right before its
 * name. The order is target, first source, then second source.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns a 4-bit register AND'ed with a 4-bit register to a 4-bit register.
    /// </summary>
    internal class AssignRegAndRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Lookups use full register names. If the same register appears in two positions, it
            // is looked up again and emitted in each position.
            var targetRegister = registerService.GetRegisterByName(TargetOp.RegisterValue);
            var sourceRegisterLHS = registerService.GetRegisterByName(SourceOp1.RegisterValue);
            var sourceRegisterRHS = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand(
                "Ri_Rj_AND_Rk",
                CodegenHelper.AsPageExpression(targetRegister.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsPageExpression(sourceRegisterLHS.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsPageExpression(sourceRegisterRHS.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Register;
    }
}
