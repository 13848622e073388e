/*
 * Emits Px_Py_SUB_Data for a port destination, a port first source and an immediate second source.
 * It builds the same three-value layout as the OR form but derives from
 * AbstractBinaryOperandAssignCommand instead of the commutative base. The collection passes
 * through AppendPrecharge before the command is formed.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    class AssignPortSubDataToPort : AbstractBinaryOperandAssignCommand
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

            return new NyasmCommand("Px_Py_SUB_Data", AppendPrecharge(exp, provider));
        }

        #endregion

        #region Overrides of AbstractUnaryOperationCommand

        public override SymbolType RequiredTargetType { get; } = SymbolType.Port;

        #endregion
    }
}
