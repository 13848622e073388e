/*
 * Copies a bit of a plain register to an I/O pin. The target is PIN and the source is REGISTERBIT.
 * Validate raises Ry214_7_ReservedPin when the target pin has a reserved usage. Codegen emits
 * M_QCI_VarbToPxb in Var4Bit mode, where the 8-bit source variant uses VarMix.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
	class AssignRegBitToPin:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
    {
        protected override SymbolType RequiredTargetOpType
        {
            get
            {
                return SymbolType.PIN;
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
        /// Both sides are cast without checks, so the expression must be a single-operand
        /// assignment.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignRegBitToPin();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pinService = provider.GetService<IIoPinService>();
            // The pin must match on both Port and Feet. Without a match, pin is null and
            // validation passes silently.
            var pin = pinService.AsIoInfo().Pins.FirstOrDefault(o => o.Port == TargetOp.PinValue.Port && o.Feet == TargetOp.PinValue.Feet);
            if (pin != null && Enumerable.Contains(IoPinHelper.ReservedUsages, pin.Usage))
            {
                // The error is placed at the target operand's location and includes the pin's
                // text.
                ec.Add(TargetOp.Location, QCodeErrorId.Ry214_7_ReservedPin, pin.ToString());
            }
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Arguments: mode, port, feet, source register, source bit.
            return new NyasmCommand("M_QCI_VarbToPxb", FirmwareApi.Var4Bit, TargetOp.PinValue.Port.AsExpression(), TargetOp.PinValue.Feet.AsExpression(), SourceOp.RegisterValue.AsExpression(), SourceOp.RegisterBitValue.AsExpression());
        }
    }
}
