/*
 * Copies a bit of a plain register into a bit of an 8-bit register. The target is REGISTER8BITBIT
 * and the source is REGISTERBIT. Because the widths differ, Codegen emits M_QCI_VarbToVarb in
 * VarMix mode, the same as the reverse-direction class. The emitted arguments come only from the
 * two operands.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRegBitToReg8Bit:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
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
                return SymbolType.REGISTERBIT;
            }
        }
        /// <summary>
        /// The Lhs operand becomes TargetOp and the Rhs operand becomes SourceOp.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignRegBitToReg8Bit();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var rigSrv = provider.GetService<IRegisterService>();
            var ram = rigSrv.GetRegisterByName(TargetOp.RegisterValue + "l");
            var reg = rigSrv.GetRegisterByName(SourceOp.RegisterValue);
            // Arguments: mode, target 8-bit register, target bit, source register, source bit.
            return new NyasmCommand("M_QCI_VarbToVarb", FirmwareApi.VarMix, TargetOp.RegisterValue.AsExpression(), TargetOp.RegisterBitValue.AsExpression(), SourceOp.RegisterValue.AsExpression(), SourceOp.RegisterBitValue.AsExpression());
        }
    }
}
