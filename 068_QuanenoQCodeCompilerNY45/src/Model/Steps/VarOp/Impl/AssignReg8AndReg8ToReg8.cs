/*
 * Generates Xi_Xj_AND_Xk, where the target and both sources are 8-bit registers. Each register is
 * split into halves named by appending h and l. Each half is resolved through the register service
 * for its page, so the command receives six page-and-name pairs. Unlike the 4-bit forms, this
 * builds the NyasmCommand directly rather than going through AppendPrecharge.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns an 8-bit register AND'ed with another 8-bit register to 8-bit register.
    /// </summary>
    internal class AssignReg8AndReg8ToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Six lookups are made: the high and low halves of the target, then of the first
            // source, then of the second source. A register named R yields Rh and Rl.
            var targetRegisterH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var targetRegisterL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            var sourceRegisterLHS = registerService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var sourceRegisterLLS = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            var sourceRegisterRHS = registerService.GetRegisterByName(SourceOp2.RegisterValue + "h");
            var sourceRegisterRLS = registerService.GetRegisterByName(SourceOp2.RegisterValue + "l");

            // Argument order is target H, target L, first source H and L, then second source H and
            // L, each given as page then name. The names are emitted with uppercase suffixes.
            return new NyasmCommand(
                "Xi_Xj_AND_Xk",
                CodegenHelper.AsPageExpression(targetRegisterH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetRegisterL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(sourceRegisterLHS.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourceRegisterLLS.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(sourceRegisterRHS.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourceRegisterRLS.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue + "L"));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register8;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register8;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;
    }
}
