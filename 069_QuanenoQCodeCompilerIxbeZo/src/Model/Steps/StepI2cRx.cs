using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// Reads the byte received as I2C slave into the target: either a single list operand or a
    /// pair of 8-bit variables. It mirrors <see cref="StepUartRx"/>, with the I2C slave option in
    /// place of the UART one.
    /// </summary>
    internal class StepI2cRx : Step, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        /// <summary>
        /// Operands are listed high part first; codegen passes them low first.
        /// </summary>
        public List<Operand> TargetOperandsHighToLow = new List<Operand>();

        public override void collectInformation(IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();

            foreach (var op in TargetOperandsHighToLow)
            {
                operandService.FindOperand(op);
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            var errors = serviceProvider.GetService<IErrorCollect>();
            var option = serviceProvider.GetService<IOptionService>();
            var operands = serviceProvider.GetService<IOperandService>();

            foreach (var op in TargetOperandsHighToLow)
            {
                operands.ValidateOperand(serviceProvider, op);
            }

            // The receive buffer only exists when the chip runs as an I2C slave.
            if (!option.IsOptionSet(OptionId.USE_I2C_SLAVE))
                errors.Add(this.Location, QCodeErrorId.FEATURE_NOT_SUPPORTED, OptionId.USE_I2C_SLAVE.QcText());

            // One list operand, or 8-bit variables; at most two of them (low and high byte).
            ParameterRules.Apply(
                ParameterRules.Count(
                    ParameterRules.OfType(ParameterRules.Or(
                        ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.VARIABLE), 8)
                        ), SymbolType.LIST)
                    , 1), this.TargetOperandsHighToLow.Take(1)).PopulateTo(errors);
            if (this.TargetOperandsHighToLow.Count > 2)
            {
                errors.Add(this.Location, QCodeErrorId.ParameterOutOfRange, "2");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A single list operand is split into its L and H registers, low first.
            if (this.TargetOperandsHighToLow.Count == 1)
            {
                var op0 = this.TargetOperandsHighToLow.First().RegisterValue;

                return new NyasmCommand(FirmwareApi.ReadI2cRx, CodegenHelper.AsExpression(op0 + "L"), CodegenHelper.AsExpression(op0 + "H"));
            }

            // For a pair, the last operand is the low register and the first the high one.
            return new NyasmCommand(FirmwareApi.ReadI2cRx,
                CodegenHelper.AsExpression(this.TargetOperandsHighToLow.Last().RegisterValue),
                CodegenHelper.AsExpression(this.TargetOperandsHighToLow.First().RegisterValue));
        }
    }
}
