/*
 * Models reading a received UART value into target operands. collectInformation resolves each
 * operand, validate checks that UART receiving is configured and that the targets pass the
 * parameter rule, and codegen emits the read macro with a low and a high register name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepUartRx : Step, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        /// <summary>
        /// Operands run from high part to low: codegen takes First as high and Last as low.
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

            {
                // Receiving fails when UART_CONFIG is unset or set to Transmit.
                if (!option.IsOptionSet(OptionId.UART_CONFIG) || UartMode.Transmit.Equals(option.GetValue(OptionId.UART_CONFIG)))
                    errors.Add(this.Location, QCodeErrorId.FEATURE_NOT_SUPPORTED, "UART RX");
            }

            // Targets must be 8-bit variables or lists, and ParameterRules.Count with 1 is applied
            // over them.
            ParameterRules.Apply(
                ParameterRules.Count(
                    ParameterRules.OfType(ParameterRules.Or(
                        ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.VARIABLE), 8)
                        ),SymbolType.LIST)
                    ,1), this.TargetOperandsHighToLow).PopulateTo(errors);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A single operand is split by suffix, so a register value "V5" gives "V5L" as low and
            // "V5H" as high. With more operands the last is passed as low and the first as high,
            // and any middle operands are not used.
            if (this.TargetOperandsHighToLow.Count == 1)
            {
                var op0 = this.TargetOperandsHighToLow.First().RegisterValue;

                return new NyasmCommand("M_QCI_ReadUartRx", CodegenHelper.AsExpression(op0 + "L"), CodegenHelper.AsExpression(op0 + "H"));
            }
            else
            {
                return new NyasmCommand("M_QCI_ReadUartRx", CodegenHelper.AsExpression(this.TargetOperandsHighToLow.Last().RegisterValue), CodegenHelper.AsExpression(this.TargetOperandsHighToLow.First().RegisterValue));
            }
        }
    }
}
