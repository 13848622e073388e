/*
 * Copies a bit of an 8-bit register into a bit of a plain register. The target is REGISTERBIT and
 * the source is REGISTER8BITBIT. Because the two widths differ, M_QCI_VarbToVarb is emitted in
 * VarMix mode rather than Var8Bit or Var4Bit.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8BitToRegBit:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
    {
        protected override SymbolType RequiredTargetOpType
        {
            get
            {
                return SymbolType.REGISTERBIT;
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
        /// The Lhs becomes the target and the Rhs the source. Both are cast without checks to
        /// SingleVariableExpression.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignReg8BitToRegBit();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Arguments: mode, target register, target bit, source register, source bit.
            return new NyasmCommand("M_QCI_VarbToVarb", FirmwareApi.VarMix, TargetOp.RegisterValue.AsExpression(), TargetOp.RegisterBitValue.AsExpression(), SourceOp.RegisterValue.AsExpression(), SourceOp.RegisterBitValue.AsExpression());
        }
    }
}
