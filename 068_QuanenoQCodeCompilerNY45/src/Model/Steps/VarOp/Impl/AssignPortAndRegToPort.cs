/*
 * Generates Px_Py_AND_Ri for a port target, a port as first source and a 4-bit register as second
 * source. The arguments are passed through AppendPrecharge.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns a port AND'ed with a 4-bit register to a port, i.e. Px = Py & Ri
    /// </summary>
    internal class AssignPortAndRegToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // The register looked up here is the second source, not the target. Only its page is
            // needed, because both ports are emitted as plain values.
            var targetRegister = registerService.GetRegisterByName(SourceOp2.RegisterValue);

            var expressionCollection = new NyasmExpressionCollection();

            // Arguments run target port, source port, then the register's page and name.
            expressionCollection.Add(
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsPageExpression(targetRegister.Page),
                CodegenHelper.AsExpression(SourceOp2.RegisterValue));

            return new NyasmCommand(
                "Px_Py_AND_Ri",
                AppendPrecharge(expressionCollection, provider));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.Register;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;
    }
}
