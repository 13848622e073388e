/*
 * Compiles the assignment of one port to another as a single Px_Py command. The target and source
 * port values go through AppendPrecharge before they become its arguments.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    /// <summary>
    ///     A command which assigns a port to another port.
    /// </summary>
    internal class AssignPortToPort : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Port;

        protected override SymbolType RequiredSourceOpType => SymbolType.Port;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            var expressionCollection = new NyasmExpressionCollection();

            // The target comes before the source in the argument list.
            expressionCollection.Add(
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp.PortValue));

            return new NyasmCommand(
                "Px_Py",
                AppendPrecharge(expressionCollection, provider));
        }
    }
}
