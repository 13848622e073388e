/*
 * Puts an NY3 project back into its default state. It resets the project info and the chip, writes
 * default option values, fixes pin A as an input that cannot be changed, and applies the default
 * input and output settings to pin A. It then resets the voice sections and sentences, disables
 * the mute section, and finally recomputes the total ROM size from the reset state.
 */
using Quaneno.Audio.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3ABRule_Initialize : IRule
    {
        #region Properties

        /// <summary>
        /// Default input and output settings that InitializePinOption applies to pin A.
        /// </summary>
        public const PinOutputType OUTPUT_TYPE = PinOutputType.BOTH;
        public const PinTriggerMode1 EL = PinTriggerMode1.EL;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.H;
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.RE;
        public const DebounceType DEBOUNCE = DebounceType.YES;
        public const PinInputType INPUT_TYPE = PinInputType.IN;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.EDGE;
        public const OKYResetSwitch RESET_ONOFF = OKYResetSwitch.ON;

        /// <summary>
        /// Default low-voltage-reset and PWM anti-noise values for the option block.
        /// </summary>
        public const VoltageType OPTION_LVR_VOLTAGE = VoltageType.V3_25;
        public const Decibel OPTION_PWM_ANTINOISE = Decibel.NONE;

        /// <summary>
        /// 專案
        /// </summary>
        protected QSpeechProject Project
        { get; }

        #endregion Properties

        public NY3ABRule_Initialize(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
            Project.Chip.Initialization();

            // This cast throws if the project's option is not an NY3Option.
            var option = (NY3Option)Project.Option;
            option.VDD.Value = VoltageType.V5;
            option.PlaySpeed.Value = PlaySpeed.F8000;

            option.PowerOnPlay.Value = SwitchType.ON;

            option.LVRVoltage.Value = OPTION_LVR_VOLTAGE;
            option.PWMAntiNoise.Value = OPTION_PWM_ANTINOISE;

            // Pin A starts as an input and its IO option is disabled, so its mode cannot be
            // edited.
            Project.Pins[PinType.A].IO.Value = PinIoModeType.I;
            Project.Pins[PinType.A].IO.Enabled = false;

            Project.Sentences[StepTableType.OKY].Enabled = true;

            // Pin A's input and output defaults are written only when it resolves to an NY3Pin.
            if (OptionFactory.TryGetPin(Project.Pins, PinType.A, out NY3Pin pin))
                InitializePinOption(pin);

            Project.VoiceSection.Initialize();
            Project.MuteSection.Enabled = false;

            Project.Sentences.Initialize();

            // The total is recomputed last, after the sections and sentences have been reset.
            Project.CaculateTotalRomSize();
        }

        private void InitializePinOption(NY3Pin pin)
        {
            // Input Option
            pin.InputOption.TriggerMode.EL.Value = EL;
            pin.InputOption.TriggerMode.UH.Value = PIN_UH;
            pin.InputOption.TriggerMode.RI.Value = PIN_RI;
            pin.InputOption.Debounce.Value = DEBOUNCE;
            pin.InputOption.InputType.Value = INPUT_TYPE;
            pin.InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pin.InputOption.Reset.Value = RESET_ONOFF;

            // Output Option
            pin.OutputOption.OutputType.Value = OUTPUT_TYPE;
        }
    }
}
