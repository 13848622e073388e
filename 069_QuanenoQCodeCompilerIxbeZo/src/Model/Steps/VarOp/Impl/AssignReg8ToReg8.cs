/*
 * Copies one 8-bit register into another. Both required operand types are REGISTER8BIT, and the
 * code is emitted as M_QCI_VarToVar in Var8Bit mode.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8ToReg8:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
    {
        protected override SymbolType RequiredSourceOpType
        {
            get
            {
                return SymbolType.REGISTER8BIT;
            }
        }
        protected override SymbolType RequiredTargetOpType
        {
            get
            {
                return SymbolType.REGISTER8BIT;
            }
        }
        /// <summary>
        /// The source and target come from the Op of single-variable expressions on each side.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignReg8ToReg8();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Target comes before source. FirmwareApi.NotRandom is passed as a fixed third
            // argument, the same way the plain-register copy passes it.
            return new NyasmCommand("M_QCI_VarToVar", FirmwareApi.Var8Bit, TargetOp.RegisterValue.AsExpression(), SourceOp.RegisterValue.AsExpression(), FirmwareApi.NotRandom);
        }
    }
}
