/*
 * Generates Ri_Px_AND_Rj for a 4-bit register target, a port as first source and a 4-bit register
 * as second source. Both registers are resolved through the register service to get their pages.
 * The argument list, passed through AppendPrecharge, places each register's page and name around
 * the port.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns a port AND'ed with a 4-bit register to a 4-bit register, i.e. Ri = Px & Rj
    /// </summary>
    internal class AssignPortAndRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            var targetRegister = registerService.GetRegisterByName(TargetOp.RegisterValue);
            var sourceRegister = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            var expressionCollection = new NyasmExpressionCollection();

            // The order is target page and name, then the port, then source page and name. Each
            // page is emitted just before the register it belongs to.
            expressionCollection.Add(
                CodegenHelper.AsPageExpression(targetRegister.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsPageExpression(sourceRegister.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));

            return new NyasmCommand(
                "Ri_Px_AND_Rj",
                AppendPrecharge(expressionCollection, provider));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Register;
    }
}
