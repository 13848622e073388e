/*
 * Builds the system function that waits for SPI. collectInformation records the SPI_WAIT flag in
 * the program config service. validate checks chip support for SPI and the SPI option. It also
 * checks that the project config has at least one SPI-play setting. codegen emits M_QCI_SpiWaitN
 * with the base class's FBG operand. The step is not allowed in eight path kinds.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal class StepSystemFunctionSpiWaitN : StepSystemFunction {
        public StepSystemFunctionSpiWaitN () {
        }
        public override void collectInformation (System.IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // Only the flag is recorded here. The wait itself comes from the emitted command.
            configService.Set (ConfigId.SPI_WAIT);
        }

        public override void validate (IErrorCollect ec, System.IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            var optionService = provider.GetService<IOptionService>();

            // The option check runs only when the chip supports SPI, so just one of these two
            // errors can appear.
            if (!optionService.Body.Supports (HardwareFunction.SPI)) {
                ec.Add (Location, QCodeErrorId.ER_OPT_SPI_NOT_SUPPORTED);
            } else if (!optionService.IsOptionSet (OptionId.OPT_SPI)) {
                ec.Add (Location, QCodeErrorId.ER_OPT_SPI_DISABLED, OptionId.OPT_SPI.QcText());
            }
            // This runs apart from the checks above, so a config error can be reported next to a
            // chip or option error.
            if (!configService.IsAnySet (CompositeConfigId.SPIPLAY)) {
                ec.Add (Location, QCodeErrorId.ER_UNSUPPORTED_IN_CURRENT_PRJ_CFG, "SPIPlay");
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen (IServiceProvider provider)
        {
            return new NyasmCommand ("M_QCI_SpiWaitN", FBG);
        }



        /// <summary>
        /// The same eight path kinds as the other SPI steps are listed. A new array is built on
        /// each read.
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
