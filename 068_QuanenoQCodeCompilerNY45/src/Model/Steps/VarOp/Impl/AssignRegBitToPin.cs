/*
 * Compiles writing one bit of a 4-bit register to a pin. Validation finds the target pin by port
 * and feet in the chip's I/O info and reports CannotUsePinQualifierForWrite when it is configured
 * as pull-up or pull-down. Code generation looks up the register by its full name for its page and
 * emits Px@n_Ri@n.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignRegBitToPin : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Pin;

        protected override SymbolType RequiredSourceOpType => SymbolType.RegisterBit;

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
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            var register = registerService.GetRegisterByName(SourceOp.RegisterValue);

            // Arguments run target port and feet, then register page and name, then the bit index.
            return new NyasmCommand(
                "Px@n_Ri@n",
                CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                CodegenHelper.AsExpression(TargetOp.PinValue.Feet),
                CodegenHelper.AsPageExpression(register.Page),
                CodegenHelper.AsExpression(SourceOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.RegisterBitValue));
        }
    }
}
