/*
 * Models a step that plays an SPI item, chosen by a constant song index, on the foreground channel
 * or on background channel 1 or 2. collectInformation checks whether the program's converted SPI
 * file holds voice data, MIDI data or both. It then sets per-channel and program-wide config
 * flags. When a pin operand is present, action flags are set in place of the voice and MIDI flags.
 * validate checks SPI hardware support, the F8 option, the index range and the pin operand.
 * codegen emits a single macro call with a fixed 12-argument layout.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.NY6.Validators;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    class StepSystemFunctionSpiPlay : StepSystemFunction
    {
        /// <summary>
        /// Selects the macro variant: M_QCI_SPIPlayS when true, M_QCI_SPIPlay otherwise.
        /// </summary>
        private bool sMode;

        public StepSystemFunctionSpiPlay(bool sMode)
        {
            this.sMode = sMode;
        }

        #region Properties

        /// <summary>
        /// Emitted as the third macro argument; validate reports S01 for values above 65535, and
        /// only that upper bound is checked here.
        /// </summary>
        public int SongIndex { get; set; }
        /// <summary>
        /// Optional; when set, its port and feet become the last two macro arguments and the action
        /// flags replace the voice and MIDI flags.
        /// </summary>
        public Operand PinOp { get; set; }

        #endregion

        public override void collectInformation(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();
            bool containsVoice = false;
            bool containsMidi = false;
            QCodeProgram program = provider.GetService<QCodeProgram>();
            // With no SPI file, voice is assumed and MIDI is not. If the converted-result lookup
            // returns null, both stay false, so with no pin only the SPIPLAY_ channel flag gets
            // set.
            if (program.SpiFile == null)
                containsVoice = true;
            else
            {
                var encodedInfo = provider.GetService<IConvertedResultService>()[program.SpiFile];
                if (encodedInfo != null)
                {
                    containsVoice = encodedInfo.ContainsVoice;
                    containsMidi = encodedInfo.ContainsMIDI;
                }
            }

            // Resolves the pin operand here so that validate's ValidateOperand and codegen's
            // PinValue can use it.
            if (PinOp != null)
            {
                var op = provider.GetService<IOperandService>();
                op.FindOperand(PinOp);
            }

            // The three channel tests are independent, so every channel whose flag is true gets
            // its own set of config flags.
            if (IsFg)
            {
                config.Set(ConfigId.SPIPLAY_FG);
                if (PinOp != null)
                {
                    // ACTION_CH1 is shared: any channel with a pin sets the same flag.
                    config.Set(ConfigId.FG_PLAYA);
                    config.Set(ConfigId.ACTION_CH1);
                }
                else
                {
                    if (containsVoice)
                        config.Set(ConfigId.FG_PLAYV);
                    if (containsMidi)
                        config.Set(ConfigId.FG_PLAYM);
                }
            }
            if (IsBg1)
            {
                config.Set(ConfigId.SPIPLAY_BG1);
                if (PinOp != null)
                {
                    config.Set(ConfigId.BG1_PLAYA);
                    config.Set(ConfigId.ACTION_CH1);
                }
                else
                {
                    if (containsVoice)
                        config.Set(ConfigId.BG1_PLAYV);
                    if (containsMidi)
                        config.Set(ConfigId.BG1_PLAYM);
                }
            }
            if (IsBg2)
            {
                config.Set(ConfigId.SPIPLAY_BG2);
                if (PinOp != null)
                {
                    config.Set(ConfigId.BG2_PLAYA);
                    config.Set(ConfigId.ACTION_CH1);
                }
                else
                {
                    if (containsVoice)
                        config.Set(ConfigId.BG2_PLAYV);
                    if (containsMidi)
                        config.Set(ConfigId.BG2_PLAYM);
                }
            }

            // Mirrors the per-channel choice at program level: SPI_ACTION for a pin, otherwise
            // SPI_VOICE and/or SPI_MIDI as the data contains.
            if (PinOp != null)
            {
                config.Set(ConfigId.SPI_ACTION);
            }
            else
            {
                if (containsVoice)
                    config.Set(ConfigId.SPI_VOICE);
                if (containsMidi)
                    config.Set(ConfigId.SPI_MIDI);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            // The F8 option is only checked when the hardware supports SPI, so at most one of
            // Base04 and Opt09 is reported; any value of F8 passes.
            if (!options.Body.Supports(Quaneno.Core.HardwareFunction.SPI))
                ec.Add(Location, QCodeErrorId.Base04);
            else if (!options.IsOptionSet(OptionId.F8))
            {
                ec.Add(Location, QCodeErrorId.Opt09, OptionId.F8.QcText());
            }

            if (SongIndex > ushort.MaxValue)
                ec.Add(Location, QCodeErrorId.S01);

            if (PinOp != null)
            {
                var op = provider.GetService<IOperandService>();
                op.ValidateOperand(PinOp);
            }
        }

        public override Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            var macroName = "M_QCI_SPIPlay";
            if(sMode)
                macroName = "M_QCI_SPIPlayS";

            // Placeholder port and feet used when there is no pin operand.
            INyasmExpression[] pinOp = new[]{FirmwareApi.RamNoUsed, FirmwareApi.RamNoUsed};
            if (PinOp != null)
            {
                pinOp = new []{PinOp.PinValue.Port.AsExpression(), PinOp.PinValue.Feet.AsExpression()};
            }

            // Argument order is FBG, an unused page, SongIndex, three unused page/RAM pairs, 0,
            // port, feet. For example, SongIndex 5 with no pin gives FBG, RamPageNoUsed, 5, six
            // placeholders, 0, RamNoUsed, RamNoUsed.
            return new NyasmCommand(macroName, new NyasmExpressionCollection().Add(
                FBG,
                FirmwareApi.RamPageNoUsed,
                SongIndex.AsExpression(),
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                FirmwareApi.RamPageNoUsed,
                FirmwareApi.RamNoUsed,
                0.AsExpression()
                ).Add(pinOp));
        }

        /// <summary>
        /// Path kinds in which this step may not appear; the same list is used by the other SPI
        /// steps here.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] { PathType.Comparison, PathType.WaitForMP3, PathType.WaitForMIDI, PathType.WaitForVoice, PathType.NotVoice, PathType.NotMidi, PathType.NotMML, PathType.NotMIDI };
            }
        }
    }
}
