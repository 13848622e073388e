/*
 * Copies a whole port into another port. There is no Validate override, so validation is whatever
 * the base class does. Codegen emits M_QCI_PyToPx with the target port first and the source port
 * second.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 포트 to 포트
    /// </summary>
    internal class AssignPortToPort : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Port; }
        }

        /// <inheritdoc />
        protected override SymbolType RequiredSourceOpType
        {
            get { return SymbolType.Port; }
        }

        /// <inheritdoc />
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            // Requires an AssignExpression with a SingleVariableExpression on each side; otherwise
            // an as cast is null and reading Op throws.
            return new AssignPortToPort()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }


        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Only PortValue is read from each operand.
            return new NyasmCommand("M_QCI_PyToPx", TargetOp.PortValue.AsExpression(), SourceOp.PortValue.AsExpression());
        }
    }
}
