/*
 * Writes a plain register's value to a port. The target must be a PORT operand and the source a
 * REGISTER operand. Codegen emits M_QCI_VarToPx in Var4Bit mode.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegToPort:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
    {
        protected override SymbolType RequiredTargetOpType
        {
            get
            {
                return SymbolType.PORT;
            }
        }
        protected override SymbolType RequiredSourceOpType
        {
            get
            {
                return SymbolType.REGISTER;
            }
        }
        /// <summary>
        /// Takes the operand of each side from SingleVariableExpression casts, with no checks.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignRegToPort();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Arguments: mode, port number, a constant 0, source register. The 0 is fixed and does
            // not depend on either operand.
            return new NyasmCommand("M_QCI_VarToPx", FirmwareApi.Var4Bit, TargetOp.PortValue.AsExpression(), 0.AsExpression(), SourceOp.RegisterValue.AsExpression());
        }
    }
}
