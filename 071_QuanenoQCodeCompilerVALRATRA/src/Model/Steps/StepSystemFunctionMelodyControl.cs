using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Base of the melody controls PauseM, ResumeM and StopM: each sets its own config flag, needs
    /// a PlayM somewhere in the program and is not allowed in an interrupt.
    /// </summary>
    internal abstract class StepSystemFunctionMelodyControl : StepSystemFunction
    {
        protected abstract ConfigId Flag { get; }

        protected abstract string Macro { get; }

        protected abstract string Keyword { get; }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(Flag);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (this.InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.VALRATRA_NOT_SUPPORT_INTERRUPT, Keyword);
            }

            // PlayM is checked over the whole program, so this holds once collection has run.
            if (!provider.GetService<IProgramConfig>().IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(Macro);
        }
    }

    /// <summary>
    /// PauseM: pauses the melody (M_QCI_PauseM).
    /// </summary>
    internal class StepSystemFunctionPauseM : StepSystemFunctionMelodyControl
    {
        protected override ConfigId Flag { get { return ConfigId.PAUSEM; } }

        protected override string Macro { get { return FirmwareApi.PauseM; } }

        protected override string Keyword { get { return "PauseM"; } }
    }

    /// <summary>
    /// ResumeM: resumes the paused melody (M_QCI_ResumeM).
    /// </summary>
    internal class StepSystemFunctionResumeM : StepSystemFunctionMelodyControl
    {
        protected override ConfigId Flag { get { return ConfigId.RESUMEM; } }

        protected override string Macro { get { return FirmwareApi.ResumeM; } }

        protected override string Keyword { get { return "ResumeM"; } }
    }

    /// <summary>
    /// StopM: stops the melody (M_QCI_StopM).
    /// </summary>
    internal class StepSystemFunctionStopM : StepSystemFunctionMelodyControl
    {
        protected override ConfigId Flag { get { return ConfigId.STOPM; } }

        protected override string Macro { get { return FirmwareApi.StopM; } }

        protected override string Keyword { get { return "StopM"; } }
    }

    /// <summary>
    /// SPIPause: pauses the playing from the SPI flash (M_QCI_SPIPause); needs an SPIPlay.
    /// </summary>
    internal class StepSystemFunctionSpiPause : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().Set(ConfigId.SPI_PAUSE);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (!provider.GetService<IProgramConfig>().IsAnySet(CompositeConfigId.SPIPLAY))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "SPIPlay");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(FirmwareApi.SpiPause);
        }
    }
}
