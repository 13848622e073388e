/*
 * Models the SPI chip-select-off step, which takes no operands. Validation requires SPI support
 * and the SPI_EN option switched on. Codegen emits the argument-free M_QCI_SpiCSHigh command. The
 * step also declares the path types in which it may not appear.
 */
using System;
using System.Collections.Generic;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionSpiCsOff : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            // An SPI_EN error is reported only when the body supports SPI, so each step reports at
            // most one of the two errors.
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
            // Turning chip select off maps to the high-level command.
            return new NyasmCommand("M_QCI_SpiCSHigh", new INyasmExpression[] {});
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // A new array is returned on each read; it lists eight path types: the four photo
                // paths, the two spindle paths and the X and Y axis paths.
                return new [] { 
                    PathType.PHOTO, PathType.PHOTO_ON, PathType.PHOTO_SEC,
                    PathType.PHOTO_SEC_ON, PathType.SPINDLE, PathType.SPINDLE_OFF,
				    PathType.XAXIS, PathType.YAXIS
                    };
            }
        }
    }
}
