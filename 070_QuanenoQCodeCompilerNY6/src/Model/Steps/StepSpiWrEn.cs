/*
 * Models the SPI write-enable step, which takes no operands. It only checks SPI support and the
 * SPI_EN option, then emits a single argument-free M_QCI_SpiWREN command.
 */
using System;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSpiWrEn : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider serviceProvider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            // The SPI_EN check runs only when the body supports SPI, so a body without SPI gets
            // just the unsupported-call error.
            if (!option.Body.Supports(HardwareFunction.Spi))
            {
                ec.Add(Location, QCodeErrorId.FunctionCallUnsupported);
            }
            else if (!option.IsOptionSet(OptionId.SPI_EN) || !OptionSwitch.On.Equals(option.GetValue(OptionId.SPI_EN)))
            {
                ec.Add(Location, QCodeErrorId.FunctionNeeds, OptionId.SPI_EN.QcText());
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // An empty array is passed so the command carries no arguments.
            return new NyasmCommand("M_QCI_SpiWREN", new INyasmExpression[] { });
        }
    }
}
