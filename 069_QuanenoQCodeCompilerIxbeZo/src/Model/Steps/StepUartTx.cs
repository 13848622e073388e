/*
 * Models sending data over UART. collectInformation resolves the operands, validate checks that
 * UART transmitting is configured and that the operands pass the rule, and codegen emits one
 * transmit macro that sends either a constant byte or register contents.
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
    internal class StepUartTx : Step, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }

        /// <summary>
        /// Ordered from high part to low, like the targets of StepUartRx.
        /// </summary>
        public List<Operand> OperandsHighToLow = new List<Operand>();

        public override void collectInformation(IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();

            foreach (var op in OperandsHighToLow)
            {
                operandService.FindOperand(op);
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            var errors = serviceProvider.GetService<IErrorCollect>();

            var option = serviceProvider.GetService<IOptionService>();

            {
                // Transmitting fails when UART_CONFIG is unset or set to Receive.
                if (!option.IsOptionSet(OptionId.UART_CONFIG) || UartMode.Receive.Equals(option.GetValue(OptionId.UART_CONFIG)))
                    errors.Add(this.Location, QCodeErrorId.FEATURE_NOT_SUPPORTED, "UART TX");
            }

            // Operands may be numbers from 0 to 0xFF, variables or lists, and BitsMax with 8 is
            // applied over them.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(ParameterRules.Or(
                        ParameterRules.Range(ParameterRules.OfType(SymbolType.NUMBER), 0, 0xFF)
                        ),SymbolType.VARIABLE,SymbolType.LIST)
                    ,8), this.OperandsHighToLow).PopulateTo(errors);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var ret = new NyasmCodeCollection();
            // A single number is sent as a constant byte, and a single list sends its register
            // pair by appending L and H.
            if (this.OperandsHighToLow.Count == 1)
            {
                var op0 = this.OperandsHighToLow.First();
                if (op0.Type == SymbolType.NUMBER)
                {
                    ret.AddCode(new NyasmCommand("M_QCI_UartTxByDat", CodegenHelper.AsExpression(op0.NumberValue)));
                }
                else if (op0.Type == SymbolType.LIST)
                {
                    ret.AddCode(new NyasmCommand("M_QCI_UartTxByVar", CodegenHelper.AsExpression(op0.RegisterValue + "L"), CodegenHelper.AsExpression(op0.RegisterValue + "H")));
                }
            }
            else
            {
                // With several operands the last is passed as the low register and the first as
                // the high register.
                ret.AddCode(new NyasmCommand("M_QCI_UartTxByVar",CodegenHelper.AsExpression(this.OperandsHighToLow.Last().RegisterValue), CodegenHelper.AsExpression(this.OperandsHighToLow.First().RegisterValue)));
            }
            return ret;
        }
    }
}
