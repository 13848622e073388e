/*
 * Compiles writing one bit of an 8-bit register to a pin. Validation looks up the target pin in
 * the chip's I/O info by port and feet. It reports CannotUsePinQualifierForWrite when that pin is
 * configured as pull-up or pull-down, and a pin not listed passes. Code generation resolves the
 * source register's h and l halves for their pages and emits Px@n_Xi@n.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignReg8BitToPin : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Pin;

        protected override SymbolType RequiredSourceOpType => SymbolType.Register8Bit;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY45IoInfo>();

            var pin = ioInfo.Pins.FirstOrDefault(o => o.Name.Port == TargetOp.PinValue.Port && o.Name.Feet == TargetOp.PinValue.Feet);

            if (pin != null)
            {
                // Check for pullup/pulldown status
                if (pin.Mode == PinMode.Pullup || pin.Mode == PinMode.Pulldown)
                    ec.Add(TargetOp.Location, QCodeErrorId.CannotUsePinQualifierForWrite, pin.ToString());
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();

            var registerH = registerService.GetRegisterByName(SourceOp.RegisterValue + "h");
            var registerL = registerService.GetRegisterByName(SourceOp.RegisterValue + "l");

            // Arguments are the target port and feet, then page and name for the source's high
            // half and low half, and finally the bit index.
            return new NyasmCommand(
                "Px@n_Xi@n",
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
                CodegenHelper.AsPageExpression(registerH.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(registerL.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
        }
    }
}
