/*
 * Compiles reading one pin into a single bit of an 8-bit register. Validation looks the source pin
 * up in the chip's I/O info and reports CannotUsePinQualifierForWrite when that pin is configured
 * as pull-up or pull-down. Code generation resolves the register's h and l halves to get their
 * pages. It then builds the argument list from both halves, the bit index and the source pin's
 * port and feet, and passes it through AppendPrecharge.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignPinToReg8Bit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Register8Bit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Pin;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ioInfo = provider.GetService<INY45IoInfo>();

            // Unlike the pin-write commands, this lookup matches the source operand, and the error
            // is reported at the source's location.
            var pin = ioInfo.Pins.FirstOrDefault(o => o.Name.Port == SourceOp.PinValue.Port && o.Name.Feet == SourceOp.PinValue.Feet);

            if (pin != null)
            {
                // Check for pullup/pulldown status
                if (pin.Mode == PinMode.Pullup || pin.Mode == PinMode.Pulldown)
                    ec.Add(SourceOp.Location, QCodeErrorId.CannotUsePinQualifierForWrite, pin.ToString());
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            var registerH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var registerL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            var expressionCollection = new NyasmExpressionCollection();

            // Arguments start with the target halves, page then name for h and then for l. The bit
            // index follows, then the source port and feet.
            expressionCollection.Add(
                CodegenHelper.AsPageExpression(registerH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "h"),
                CodegenHelper.AsPageExpression(registerL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "l"),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue),
                CodegenHelper.AsExpression(SourceOp.PinValue.Port),
                CodegenHelper.AsExpression(SourceOp.PinValue.Feet));

            return new NyasmCommand(
                "Xi@n_Px@n",
                AppendPrecharge(expressionCollection, provider));
        }
    }
}
