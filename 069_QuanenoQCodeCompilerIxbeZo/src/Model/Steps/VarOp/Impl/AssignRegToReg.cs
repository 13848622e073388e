/*
 * Copies one plain register into another. Both required operand types are REGISTER, and the code
 * is emitted as M_QCI_VarToVar in Var4Bit mode. The 8-bit copy differs only in its mode and
 * operand types.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegToReg:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
    {
        protected override SymbolType RequiredTargetOpType
        {
            get
            {
                return SymbolType.REGISTER;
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
        /// The Lhs becomes the target and the Rhs the source, both through single-variable casts.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignRegToReg();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Target comes before source, with FirmwareApi.NotRandom as the fixed last argument.
            return new NyasmCommand("M_QCI_VarToVar", FirmwareApi.Var4Bit, TargetOp.RegisterValue.AsExpression(), SourceOp.RegisterValue.AsExpression(), FirmwareApi.NotRandom);
        }
    }
}
