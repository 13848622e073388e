/*
 * Models an operand-free SPI step that checks SPI support and the SPI_EN option, then emits the
 * argument-free M_QCI_SpiDp command.
 */
using System;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionSpiDp : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider serviceProvider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            // The SPI_EN check is reached only on bodies that support SPI, so at most one of the
            // two errors is added.
            if (!option.Body.Supports(HardwareFunction.Spi))
            {
                ec.Add(Location, QCodeErrorId.FunctionCallUnsupported);
            }
            else if (!option.IsOptionSet(OptionId.SPI_EN) || !OptionSwitch.On.Equals(option.GetValue(OptionId.SPI_EN)))
            {
                ec.Add(Location, QCodeErrorId.FunctionNeeds, OptionId.SPI_EN.QcText());
            }
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // An empty expression array gives the command no arguments.
            return new NyasmCommand("M_QCI_SpiDp", new INyasmExpression[] { });
        }
    }
}
