/*
 * Generates the Ri_Px_AND_Data command for a 4-bit register target, a port as first source and an
 * immediate as second source. The Required type properties declare which operand kinds this
 * command accepts.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns a port AND'ed with a data to a register, i.e. Ri = Px & n
    /// </summary>
    internal class AssignPortAndDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // Only the target register needs a page lookup. The port and the immediate are emitted
            // as plain expressions after the target's page and name.
            var targetRegister = registerService.GetRegisterByName(TargetOp.RegisterValue);

            var expressionCollection = new NyasmExpressionCollection();

            expressionCollection.Add(
                CodegenHelper.AsPageExpression(targetRegister.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue));

            return new NyasmCommand(
                "Ri_Px_AND_Data",
                AppendPrecharge(expressionCollection, provider));
        }

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;

        public override SymbolType RequiredTargetType { get; } = SymbolType.Register;
    }
}
