/*
 * Reads a whole port into a register with one M_QCI_PxToVar instruction that carries the Var4Bit
 * flag. The class adds no validation of its own beyond the base class.
 */
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// 포트 to 레지스터
    /// </summary>
    internal class AssignPortToReg : AbstractSingleOperandAssignCommand, INY4plusOperandCommand
    {
        /// <inheritdoc />
        protected override SymbolType RequiredTargetOpType
        {
            get { return SymbolType.Reg; }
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
            return new AssignPortToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        /// <inheritdoc />
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // A literal 0 is sent as the last operand, after the target register and the source
            // port.
            return new NyasmCommand("M_QCI_PxToVar", FirmwareApi.Var4Bit, TargetOp.RegisterValue.AsExpression(), SourceOp.PortValue.AsExpression(), 0.AsExpression());
        }
    }
}
