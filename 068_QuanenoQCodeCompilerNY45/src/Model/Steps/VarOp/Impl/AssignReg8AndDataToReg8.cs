/*
 * Generates Xi_Xj_AND_Data for an 8-bit register target, an 8-bit register as first source and an
 * immediate as second source. Each 8-bit register is handled as two halves, named by appending h
 * or l, and each half is looked up for its page. The command takes page and name for the target's
 * high and low halves, then the same for the source's halves, then the immediate.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns an 8-bit register AND'ed with a data to an 8-bit register.
    /// </summary>
    internal class AssignReg8AndDataToReg8 : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // A register named R gives the lookups Rh and Rl, while the emitted names use
            // uppercase H and L suffixes.
            var targetRegisterH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var targetRegisterL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            var sourceRegisterLHS = registerService.GetRegisterByName(SourceOp1.RegisterValue + "h");
            var sourceRegisterLLS = registerService.GetRegisterByName(SourceOp1.RegisterValue + "l");

            return new NyasmCommand(
                "Xi_Xj_AND_Data",
                CodegenHelper.AsPageExpression(targetRegisterH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(targetRegisterL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsPageExpression(sourceRegisterLHS.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(sourceRegisterLLS.Page),
                CodegenHelper.AsExpression(SourceOp1.RegisterValue + "L"),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Register8;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Register8;
    }
}
