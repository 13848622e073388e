/*
 * Models the SPI pause step. In collectInformation it marks SPI_PAUSE in the program config. In
 * validate it reads that config back through the composite SPIPLAY id. Codegen emits the
 * argument-free M_QCI_SPIPause command, and the step is forbidden in eight path types.
 */
using System;
using System.Collections.Generic;
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionSpiPause : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            // Records program-wide config rather than step-local state, so the flag persists after
            // this step.
            provider.GetService<IProgramConfigService>().Set(ConfigId.SPI_PAUSE);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IProgramConfigService config = provider.GetService<IProgramConfigService>();

            if (!option.Body.Supports(HardwareFunction.Spi))
            {
                ec.Add(Location, QCodeErrorId.FunctionCallUnsupported);
            }
            else if (!option.IsOptionSet(OptionId.SPI_EN))
            {
                ec.Add(Location, QCodeErrorId.OptionNotFoundInCh1);
            }

            // This check runs outside the if/else chain, so it can add an error alongside an SPI
            // support error.
            if (!config.IsAnySet(CompositeConfigId.SPIPLAY))
            {
                ec.Add(Location, QCodeErrorId.SeeFunction, "SPIPlay");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SPIPause", new INyasmExpression[] { });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                // A new array is returned on each read, with the same eight path types as the
                // chip-select steps.
                return new [] { 
                    PathType.PHOTO, PathType.PHOTO_ON, PathType.PHOTO_SEC,
                    PathType.PHOTO_SEC_ON, PathType.SPINDLE, PathType.SPINDLE_OFF,
                    PathType.XAXIS, PathType.YAXIS
                    };
            }
        }
    }
}
