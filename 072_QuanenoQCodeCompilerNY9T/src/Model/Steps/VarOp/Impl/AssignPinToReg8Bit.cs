/*
 * Copies the level of one I/O pin into a bit of an 8-bit register. Validate searches the chip's
 * pin table for an entry with the same port and foot that is marked for reset use, and reports the
 * assignment if it finds one. Codegen then emits a single Xi@n_Px@n command. That command carries
 * the page and name of both register halves, the bit index, and the pin's port and foot.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.VarOp.Impl
{
    internal class AssignPinToReg8Bit : AbstractSingleOperandAssignCommand
    {
        protected override NY9TSymbolType RequiredTargetOpType => NY9TSymbolType.REGISTER8_BIT;

        protected override NY9TSymbolType RequiredSourceOpType => NY9TSymbolType.PIN;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY9TIoInfo>();
            // A table entry matches only when port, foot and the RESET usage all agree. A pin with
            // the same port and foot but a different usage therefore passes. FirstOrDefault yields
            // null when nothing matches.
            var resetPin = ioInfo.Pins.FirstOrDefault(o => o.Port == this.SourceOp.PinValue.Port && o.Feet == this.SourceOp.PinValue.Feet && o.Usage == NY9TSpecialUsage.RESET);
            // The matched pin's text is passed as an argument of the error, so the message can
            // name the reserved pin.
            if(resetPin != null)
                ec.Add(this.SourceOp.Location, QCodeErrorId.PinReservedForResetAndCannotAssign, resetPin.ToString());
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            var regh = regService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var regl = regService.GetRegisterByName(TargetOp.RegisterValue + "l");

            
            // Register names here are emitted with lowercase h and l suffixes, the same spelling
            // used for the lookups. The pin's port and foot come last.
            return new NyasmCommand("Xi@n_Px@n", CodegenHelper.AsPageExpression(regh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(regl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet));

        }
    }
}
