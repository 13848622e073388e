/*
 * Reads one pin into one bit of a register. Validate looks the pin up in the configured IO table
 * and reports it when it is configured for output or analog. Codegen emits Ri@n_Px@n, whose
 * operands pass through AppendPrecharge.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignPinToRegBit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.AssinmentBit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Pin;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // A pin matches on both Port and Feet; a pin absent from the table yields null, and
            // then no error is reported.
            var pin = provider.GetService<IOPinMappings.INY45IoInfo>().Pins.FirstOrDefault(o => o.Name.Port == SourceOp.PinValue.Port &&
            o.Name.Feet == SourceOp.PinValue.Feet);

            if (pin != null)
                if (pin.Mode == QCode.PinMode.Output || pin.Mode == QCode.PinMode.Analog)
                    ec.Add(SourceOp.Location, QCodeErrorId.IOModeReadOnWriteOnly, pin.ToString());
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            var reg = register.GetRegisterByName(TargetOp.RegisterValue);

            // The target's page, name and bit come first, then the pin's port and feet;
            // AppendPrecharge receives this collection along with the provider, and its result
            // becomes the command's operands.
            var nec = new NyasmExpressionCollection();

            nec.Add(new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet),
            });

            return new NyasmCommand("Ri@n_Px@n", AppendPrecharge(nec, provider));
        }
    }
}
