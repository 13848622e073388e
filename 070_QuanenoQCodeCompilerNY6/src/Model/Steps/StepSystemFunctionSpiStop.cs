/*
 * Builds the system function that stops SPI playback. collectInformation records the SPI_STOP flag
 * in the program config service. validate checks that the chip supports SPI and that the SPI
 * option is on. It also checks that the project config has at least one SPI-play setting. codegen
 * emits M_QCI_SPIStop with the FBG operand from the base class. The step is listed as not allowed
 * in eight path kinds.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    using ParameterRules = Quaneno.QCode.Compiler.Validators.ParameterRules;
    internal class StepSystemFunctionSpiStop : StepSystemFunction
    {
        public override void collectInformation (System.IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // This records that the program uses SPI stop. It runs during collection, before
            // validation.
            configService.Set (ConfigId.SPI_STOP);
        }
        public override void validate (IErrorCollect ec, System.IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            var optionService = provider.GetService<IOptionService>();

            // The option is checked only when the chip supports SPI, so at most one of these two
            // errors appears.
            if (!optionService.Body.Supports (HardwareFunction.SPI)) {
                ec.Add (Location, QCodeErrorId.ER_OPT_SPI_NOT_SUPPORTED);
            } else if (!optionService.IsOptionSet (OptionId.OPT_SPI)) {
                ec.Add (Location, QCodeErrorId.ER_OPT_SPI_DISABLED, OptionId.OPT_SPI.QcText());
            }
            // This check runs apart from the chip and option checks, so it can add a second error.
            if (!configService.IsAnySet (CompositeConfigId.SPIPLAY)) {
                ec.Add (Location, QCodeErrorId.ER_UNSUPPORTED_IN_CURRENT_PRJ_CFG, "SPIPlay");
            }
        }
        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen (IServiceProvider provider)
        {
            return new NyasmCommand ("M_QCI_SPIStop", FBG);
        }

        /// <summary>
        /// Slider, multi, and/or, while, if-true/if-false and CSR paths are listed. A new array is
        /// returned on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] {
                    PathType.SLIDER_PATH,
                    PathType.MULTI_PATH,
                    PathType.AND_PATH,
                    PathType.OR_PATH,
                    PathType.WHILE_PATH,
                    PathType.IFTRUE_PATH,
                    PathType.IFFALSE_PATH,
                    PathType.CSR_PATH
                };
            }
        }
    }
}
