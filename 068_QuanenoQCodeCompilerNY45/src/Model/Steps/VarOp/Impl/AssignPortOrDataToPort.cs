/*
 * Emits Px_Py_OR_Data for a port destination, a port first source and an immediate number as the
 * second source. Ports are passed as bare port values with no page expression. The three-entry
 * collection, built in that order, goes through AppendPrecharge before it becomes the command's
 * operand list, as every port command in this group does.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignPortOrDataToPort : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Overrides of AbstractCommutativeAssignCommand

        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.Port;
        public override SymbolType RequiredSourceOp2Type { get; }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();

            var exp = new NyasmExpressionCollection().Add(
                CodegenHelper.AsExpression(TargetOp.PortValue),
                CodegenHelper.AsExpression(SourceOp1.PortValue),
                CodegenHelper.AsExpression(SourceOp2.NumberValue)
                );

            return new NyasmCommand("Px_Py_OR_Data", AppendPrecharge(exp, provider));
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        #endregion
    }
}
