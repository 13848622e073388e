/*
 * Models a step that emits M_QCI_SpiResume with no arguments and sets the SPI_RESUME config flag.
 * validate requires SPI support and the F8 option. It also needs program config to already hold an
 * SPIPLAY flag and one of the SPI or channel pause flags. Config must therefore be collected
 * before validation for these checks to see the other steps' flags.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionSpiResume : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            config.Set(ConfigId.SPI_RESUME);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var config = provider.GetService<IProgramConfigService>();

            if (!options.Body.Supports(Quaneno.Core.HardwareFunction.SPI))
                ec.Add(Location, QCodeErrorId.Base04);
            else if (!options.IsOptionSet(OptionId.F8))
            {
                ec.Add(Location, QCodeErrorId.Opt09, OptionId.F8.QcText());
            }

            if (!config.IsAnySet(CompositeConfigId.SPIPLAY))
            {
                ec.Add(Location, QCodeErrorId.Cfg05, "SPIPlay");
            }

            // Any one of SPI_PAUSE or the three channel pause flags is enough; with none, Cfg05
            // names both pause forms.
            if (!config.IsAnySet(ConfigId.SPI_PAUSE, ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2))
            {
                ec.Add(Location, QCodeErrorId.Cfg05, "SPIPause / Pause");
            }
        }

        public override Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SpiResume");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.Comparison, PathType.WaitForMP3, PathType.WaitForMIDI, PathType.WaitForVoice, PathType.NotVoice, PathType.NotMidi, PathType.NotMML, PathType.NotMIDI };
            }
        }
    }
}
