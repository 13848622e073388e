/*
 * Copies a single bit from one 8-bit register to a bit of another 8-bit register. Both operand
 * types are REGISTER8BITBIT, and the code is emitted as M_QCI_VarbToVarb in Var8Bit mode.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8BitToReg8Bit:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
    {
        protected override SymbolType RequiredTargetOpType
        {
            get
            {
                return SymbolType.REGISTER8BITBIT;
            }
        }
        protected override SymbolType RequiredSourceOpType
        {
            get
            {
                return SymbolType.REGISTER8BITBIT;
            }
        }
        /// <summary>
        /// Takes the Op of each side, cast directly to SingleVariableExpression.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignReg8BitToReg8Bit();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Target register and bit come first, then source register and bit. The same macro is
            // used by the other bit-copy classes, each with a different mode.
            return new NyasmCommand("M_QCI_VarbToVarb", FirmwareApi.Var8Bit, TargetOp.RegisterValue.AsExpression(), TargetOp.RegisterBitValue.AsExpression(), SourceOp.RegisterValue.AsExpression(), SourceOp.RegisterBitValue.AsExpression());
        }
    }
}
