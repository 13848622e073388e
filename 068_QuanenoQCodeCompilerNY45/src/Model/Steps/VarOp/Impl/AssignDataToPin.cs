/*
 * Compiles the assignment of an immediate bit value to one I/O pin. Validation looks the target
 * pin up in the chip's I/O info and reports CannotUsePinQualifierForWrite when that pin is
 * configured as pull-up or pull-down. It then checks that the source immediate lies in 0..1. Code
 * generation picks one of two pin-write commands from the lowest bit of the value.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataToPin : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Pin;

        protected override SymbolType RequiredSourceOpType => SymbolType.Immediate;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY45IoInfo>();

            // Matches on both port and feet. If no configured pin matches, pin is null and the
            // mode check is skipped, so only the value range is checked.
            var pin = ioInfo.Pins.FirstOrDefault(o => o.Name.Port == TargetOp.PinValue.Port && o.Name.Feet == TargetOp.PinValue.Feet);

            if (pin != null)
            {
                // Check for pullup/pulldown status
                if (pin.Mode == PinMode.Pullup || pin.Mode == PinMode.Pulldown)
                    ec.Add(TargetOp.Location, QCodeErrorId.CannotUsePinQualifierForWrite, pin.ToString());
            }

            ParameterRules.Apply(
                    ParameterRules.Range(
                        ParameterRules.OfType(SymbolType.Immediate),
                        0, 1, ""),
                    SourceOp)
                .PopulateTo(ec);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Only bit 0 decides the command: 3 gives Px@n_1 and 2 gives Px@n_0. Validation limits
            // the value to 0 or 1 before this point.
            if ((SourceOp.NumberValue & 1) == 0)
                return new NyasmCommand(
                    "Px@n_0",
                    CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                    CodegenHelper.AsExpression(TargetOp.PinValue.Feet));

            else
                return new NyasmCommand(
                    "Px@n_1",
                    CodegenHelper.AsExpression(TargetOp.PinValue.Port),
                    CodegenHelper.AsExpression(TargetOp.PinValue.Feet));
        }
    }
}
