/*
 * Resets a project to NY3 defaults. Project info and the chip body are reinitialized, the global
 * options and pins PIN0 and PIN1 receive the values held in the public constants, the voice and
 * sentence collections are reinitialized, and the total ROM size is recomputed. ChipFactory reads
 * the chip's IC series, so that series must already be set when Excuse runs. The ROM total comes
 * last so it reflects the reset chip, sections and sentences.
 */
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using BinOptions = Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_Initialize : IRule
    {
        /// <summary>
        /// Default switch settings. All four of these constants hold the same
        /// SINGLE_UP_EDGE_TRIGGER value; Excuse writes three of them into the option set.
        /// </summary>
        public const BinOptions.SwitchType POWER_ON_LOOP = BinOptions.SwitchType.SINGLE_UP_EDGE_TRIGGER;
        public const BinOptions.SwitchType POWER_ON_PLAY = BinOptions.SwitchType.SINGLE_UP_EDGE_TRIGGER;
        public const BinOptions.SwitchType TOGGLE_ON_OFF = BinOptions.SwitchType.SINGLE_UP_EDGE_TRIGGER;
        public const BinOptions.SwitchType OKY_SENTENCE_SEQ = BinOptions.SwitchType.SINGLE_UP_EDGE_TRIGGER;
        /// <summary>
        /// Defaults for the internal feedback option and the per-pin input settings, applied by
        /// Excuse and InitializePinOption.
        /// </summary>
        public const BinOptions.InternalFeedbackType INTERNAL_FEEDBACK = BinOptions.InternalFeedbackType.NONE;
        public const BinOptions.PinIoModeType PIN_IO_MODE = BinOptions.PinIoModeType.INPUT;
        public const BinOptions.DebounceType PIN_DEBOUNCE = BinOptions.DebounceType.DEBOUNCE_1N;
        public const BinOptions.PinInputType PIN_INPUT_TYPE = BinOptions.PinInputType.CMOS_SCHMITT;
        public const BinOptions.PinTriggerMode1 PIN_EL = BinOptions.PinTriggerMode1.LOW_ENABLE_SEQ_PLAYING;
        public const BinOptions.PinTriggerMode2 PIN_UH = BinOptions.PinTriggerMode2.HIGH_ENABLE_SEQ_PLAYING;
        public const BinOptions.PinTriggerMode3 PIN_RI = BinOptions.PinTriggerMode3.RISING_TRIGGER;
        /// <summary>
        /// CMOS is the output type written to every initialized pin.
        /// </summary>
        public const BinOptions.PinOutputType PIN_OUTPUT_TYPE = BinOptions.PinOutputType.CMOS;
        public const BinOptions.PinOutputType PIN_OUTPUT_TYPE_OTP = BinOptions.PinOutputType.NMOS;
        /// <summary>
        /// Defaults for PWM anti-noise and the LVR voltage option.
        /// </summary>
        public const BinOptions.Decibel OPTION_PWM_ANTINOISE = BinOptions.Decibel.PWM_ANTINOISE_0DB;
        public const BinOptions.VoltageType OPTION_LVR_VOLTAGE = BinOptions.VoltageType.MIN;
        /// <summary>
        /// The project whose info, chip, options, pins, sections and sentences this rule
        /// overwrites.
        /// </summary>
        protected QSpeechProject Project { get; }

        public NY3BBRule_Initialize(QSpeechProject project)
            => Project = project;

        public void Excuse()
        {
            Project.Info.Initialize();
            Project.Chip.Value = ChipFactory.GetInitializeICbody(Project.Chip.ICSeries);
            // A hard cast, so a project whose option set is not an NY3Option throws
            // InvalidCastException here. This rule does not skip such projects as the change rules
            // do.
            var option = (NY3Option)Project.Option;
            // Fixed defaults that have no named constant: 3.3 V supply and play speed F7100.
            option.VDD.Value = BinOptions.VoltageType.V3_3;
            option.PlaySpeed.Value = PlaySpeed.F7100;

            option.ToggleOnOff.Value = NY3BBRule_Initialize.TOGGLE_ON_OFF;
            option.InternalFeedback.Value = NY3BBRule_Initialize.INTERNAL_FEEDBACK;
            // Only PIN0 and PIN1 are initialized. A pin for which TryGetPin returns false is
            // skipped without error.
            foreach (var index in new BinOptions.PinType[] { BinOptions.PinType.PIN0, BinOptions.PinType.PIN1 })
                if (OptionFactory.TryGetPin(Project.Pins, index, out NY3Pin pin))
                    InitializePinOption(pin);

            option.PowerOnPlay.Value = NY3BBRule_Initialize.POWER_ON_PLAY;
            option.SentenceSeq.Value = NY3BBRule_Initialize.OKY_SENTENCE_SEQ;
            option.LVRVoltage.Value = NY3BBRule_Initialize.OPTION_LVR_VOLTAGE;
            option.PWMAntiNoise.Value = NY3BBRule_Initialize.OPTION_PWM_ANTINOISE;

            // The voice sections are reset and the mute section is disabled before the sentences
            // are rebuilt.
            Project.VoiceSection.Initialize();
            Project.MuteSection.Enabled = false;

            Project.Sentences.Initialize();
            // The POPSentence entry is reset to a disabled POP sentence with value 0. After that,
            // both the OKY and the POP step tables are enabled through the type indexer.
            Project.Sentences.POPSentence.Enabled = false;
            Project.Sentences.POPSentence.SentenceType.Value = BinOptions.StepTableType.POP;
            Project.Sentences.POPSentence.Value = 0;
            Project.Sentences[BinOptions.StepTableType.OKY].Enabled = true;
            Project.Sentences[BinOptions.StepTableType.POP].Enabled = true;

            // Runs last so the total covers the freshly reset chip, sections and sentences.
            Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Writes the default input setup onto one pin: IO mode, the EL/UH/RI trigger modes,
        /// debounce, input type and CMOS output type, and then disables the pin's sentence range.
        /// </summary>
        private void InitializePinOption(NY3Pin pin)
        {
            pin.IO.Value = NY3BBRule_Initialize.PIN_IO_MODE;
            pin.InputOption.TriggerMode.EL.Value = NY3BBRule_Initialize.PIN_EL;
            pin.InputOption.TriggerMode.UH.Value = NY3BBRule_Initialize.PIN_UH;
            pin.InputOption.TriggerMode.RI.Value = NY3BBRule_Initialize.PIN_RI;
            pin.InputOption.Debounce.Value = NY3BBRule_Initialize.PIN_DEBOUNCE;
            // Input type is set from the PIN_INPUT_TYPE constant.
            pin.InputOption.InputType.Value = NY3BBRule_Initialize.PIN_INPUT_TYPE;
            pin.OutputOption.OutputType.Value = NY3BBRule_Initialize.PIN_OUTPUT_TYPE;
            pin.Range.Enabled = false;
        }
    }
}
