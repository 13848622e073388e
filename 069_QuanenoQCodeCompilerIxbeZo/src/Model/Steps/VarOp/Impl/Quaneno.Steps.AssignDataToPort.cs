/*
 * Writes a constant to a whole port. The command is created from an assignment expression,
 * Validate only range-checks the constant, and Codegen emits M_QCI_DatToPx with the port and then
 * the value.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 포트에 데이터 쓰기
    /// </summary>
    internal class AssignDataToPort : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Port; }
        }

        /// <inheritdoc />
        protected override SymbolType RequiredSourceOpType
        {
            get { return SymbolType.Const; }
        }

        /// <inheritdoc />
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            // Requires an AssignExpression with a SingleVariableExpression on both sides; any
            // other shape makes an as cast null, and the Op access then throws.
            return new AssignDataToPort()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Unlike the pin form, no IO-table lookup is done for the port. The constant must be a
            // Const bounded by 0 and 15; for example, 16 is reported.
            ParameterRules.Apply(
                ParameterRules.Range(ParameterRules.OfType(SymbolType.Const), 0, 15, ""),
                new Operand[] { SourceOp }
                ).PopulateTo(ec);
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_DatToPx", TargetOp.PortValue.AsExpression(), SourceOp.NumberValue.AsExpression());
        }
    }
}
