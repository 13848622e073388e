/*
 * Copies one bit of an 8-bit register to an I/O pin. The target must be a PIN operand and the
 * source a REGISTER8BITBIT operand, as declared through the two overridden properties. Validate
 * reports an error when the addressed pin has a reserved usage. Codegen emits M_QCI_VarbToPxb in
 * VarMix mode with the pin's port and feet, followed by the source register and bit number.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignReg8BitToPin:AbstractSingleOperandAssignCommand,INY4plusOperandCommand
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
                return SymbolType.REGISTER8BITBIT;
            }
        }
        /// <summary>
        /// Both sides are cast to SingleVariableExpression without checks, so the expression must
        /// already have the single-operand shape.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var result = new AssignReg8BitToPin();
            result.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;
            result.SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op;
            return result;
        }
        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var pinService = provider.GetService<IIoPinService>();
            // A pin is found by matching both Port and Feet. If no configured pin matches, pin is
            // null and no error is raised.
            var pin = pinService.AsIoInfo().Pins.FirstOrDefault(o => o.Port == TargetOp.PinValue.Port && o.Feet == TargetOp.PinValue.Feet);
            // For example, a pin whose Usage appears in IoPinHelper.ReservedUsages gets
            // Ry214_7_ReservedPin, reported at the target's source location with the pin's text.
            if (pin != null && Enumerable.Contains(IoPinHelper.ReservedUsages, pin.Usage))
            {
                ec.Add(TargetOp.Location, QCodeErrorId.Ry214_7_ReservedPin, pin.ToString());
            }
        }
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var rigSrv = provider.GetService<IRegisterService>();
            var ram = rigSrv.GetRegisterByName(SourceOp.RegisterValue + "l");
            // Argument order: mode, target port, target feet, source register, source bit.
            return new NyasmCommand("M_QCI_VarbToPxb", FirmwareApi.VarMix, TargetOp.PinValue.Port.AsExpression(), TargetOp.PinValue.Feet.AsExpression(), SourceOp.RegisterValue.AsExpression(), SourceOp.RegisterBitValue.AsExpression());
        }
    }
}
