/*
 * Copies the level of one I/O pin into a bit of a plain register. Validate reports the pin when
 * the pin table marks that port and foot for reset use. Codegen emits one Ri@n_Px@n command
 * carrying the register's page and name, the bit index, and the pin's port and foot.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignPinToRegBit : AbstractSingleOperandAssignCommand
    {
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER_BIT;

        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.PIN;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY9TIoInfo>();
            // A match requires port, foot and RESET usage together. FirstOrDefault returns null
            // for a pin that has no such entry, and that pin is accepted.
            var resetPin = ioInfo.Pins.FirstOrDefault(o => o.Port == this.SourceOp.PinValue.Port && o.Feet == this.SourceOp.PinValue.Feet && o.Usage == NY9TSpecialUsage.RESET);
            if (resetPin != null)
                ec.Add(this.SourceOp.Location, QCodeErrorId.PinReservedForResetAndCannotAssign, resetPin.ToString());
        }


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();
            var reg = regService.GetRegisterByName(TargetOp.RegisterValue);
            // The argument order is register page, register name, bit index, port, then foot.
            return new NyasmCommand("Ri@n_Px@n", CodegenHelper.AsPageExpression(reg.Page), 
                CodegenHelper.AsExpression(TargetOp.RegisterValue), 
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet));

        }

    }
}
