/*
 * Resets an NY3 project to its default configuration. Project info and the chip body for the
 * current IC series are reinitialized, and the scale code type is set. Option switches then get
 * fixed defaults, and the SW0 and ROM0–ROM3 pins get their IO modes plus a shared set of input and
 * output defaults from InitializePinOption. Voice sections, sentences and the total ROM size are
 * reset last. Pins are looked up in the order SW0, ROM0, ROM1, ROM2, ROM3. The first missing pin
 * ends Excuse early, which also skips the section, sentence and ROM-size resets.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_Initialize : IRule
    {
        #region Initialize Value

        /// <summary>
        /// InitializePinOption writes these defaults into each pin it handles. The switch-type
        /// constants are also used as option defaults in Excuse.
        /// </summary>
        public const OutputCurrentType OUTPUT_CURRENT = OutputCurrentType.C50;
        public const PinOutputType OUTPUT_TYPE = PinOutputType.Latch;
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.Pulse;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.Level;
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.Hi_Low;
        public const DebounceType DEBOUNCE = DebounceType.Debounce10;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.Schmitt;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.PlayEndToggle;
        public const OKYResetSwitch RESET_ONOFF = OKYResetSwitch.OFF;
        public const SwitchType ANTI_NOISE_DEBOUNCE = SwitchType.OFF;
        public const SwitchType POP_INTERRUPT = SwitchType.OFF;
        public const SwitchType2 PLAY_END_RESET = SwitchType2.OFF;                

        #endregion

        #region Internal Value

        /// <summary>
        /// The project that receives the defaults; it is set once by the constructor and only read
        /// afterwards.
        /// </summary>
        protected QSpeechProject Project { get; private set; }

        #endregion

        public NY3LARule_Initialize(QSpeechProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            this.Project.Info.Initialize();
            // The chip's ICSeries must already be set, because the initial IC body is chosen from
            // it.
            this.Project.Chip.Value = ChipFactory.GetInitializeICbody(this.Project.Chip.ICSeries);
            this.Project.SCALE_CODE_TYPE = ScaleCodeType.Option4_1;

            // The cast assumes the project option is an NY3Option; any other option type throws
            // InvalidCastException here.
            var option = (NY3Option)this.Project.Option;
            option.VDD.Value = VoltageType.V3_0;
            option.PWMToggle.Value = SwitchType.OFF;
            // The PWM toggle key defaults to ROM2, which is configured as an input pin further
            // down.
            option.PWMToggle.Key.Value = PinType.ROM2;
            option.PWMToggle.Debounce.Value = DebounceType.Debounce10;
            option.PWMToggle.PlayEndReset.Value = PLAY_END_RESET;
            option.ToggleOnOff.Value = SwitchType.OFF;
            option.EdgeLoop.Value = SwitchType.OFF;
            option.PlaySpeed.Value = PlaySpeed.F8000;
            option.PowerOnPlay.Value = SwitchType.OFF;
            option.POPInterrupt.Value = POP_INTERRUPT;
            option.AntiNoise.Value = ANTI_NOISE_DEBOUNCE;
            // Loop on/off and loop end are disabled as well as switched off, so they start locked
            // until other rules enable them.
            option.LoopOnOff.Enabled = false;
            option.LoopOnOff.Value = SwitchType.OFF;
            option.LoopEnd.Enabled = false;
            option.LoopEnd.Value = SwitchType.OFF;

            NY3Pin pin = null;
            // A missing SW0 pin ends initialization here, before any ROM pin or the section and
            // sentence resets.
            if (!OptionFactory.TryGetPin(this.Project.Pins, PinType.SW0, out pin))
                return;
            pin.IO.Enabled = true;
            pin.IO.Value = PinIoModeType.Input;
            pin.NoiseTrigger.Value = SwitchType.OFF;
            // VDD was set to V3_0 above, so every pin's output-current text is built for 3.0 V.
            InitializePinOption(pin, option.VDD.Value);            

            if (!OptionFactory.TryGetPin(this.Project.Pins, PinType.ROM0, out pin))
                return;
            // ROM0 and ROM1 start as outputs with their IO selector disabled; InitializePinOption
            // therefore disables their sentence range.
            pin.IO.Enabled = false;
            pin.IO.Value = PinIoModeType.Output;
            InitializePinOption(pin, option.VDD.Value);

            if (!OptionFactory.TryGetPin(this.Project.Pins, PinType.ROM1, out pin))
                return;
            pin.IO.Enabled = false;
            pin.IO.Value = PinIoModeType.Output;
            InitializePinOption(pin, option.VDD.Value);

            if (!OptionFactory.TryGetPin(this.Project.Pins, PinType.ROM2, out pin))
                return;
            // ROM2 and ROM3 start as editable inputs, so their sentence range is enabled.
            pin.IO.Enabled = true;
            pin.IO.Value = PinIoModeType.Input;
            InitializePinOption(pin, option.VDD.Value);            

            if (!OptionFactory.TryGetPin(this.Project.Pins, PinType.ROM3, out pin))
                return;
            pin.IO.Enabled = true;
            pin.IO.Value = PinIoModeType.Input;
            pin.NoiseTrigger.Value = SwitchType.OFF;
            InitializePinOption(pin, option.VDD.Value);

            this.Project.VoiceSection.Initialize();
            this.Project.MuteSection.Enabled = false;
            this.Project.Sentences[StepTableType.Main].Enabled = true;
            this.Project.Sentences.Initialize();
            // The total ROM size is recalculated last, after sections and sentences have been
            // reset.
            this.Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Applies the shared trigger, debounce, input, reset and output defaults to one pin. The
        /// pin's IO mode must be set before the call, because the last step enables the sentence
        /// range only for input pins.
        /// </summary>
        void InitializePinOption(NY3Pin pin, VoltageType vdd)
        {
            pin.InputOption.TriggerMode.EL.Value = PIN_EL;
            pin.InputOption.TriggerMode.UH.Value = PIN_UH;
            pin.InputOption.TriggerMode.RI.Value = PIN_RI;
            pin.InputOption.Debounce.Value = DEBOUNCE;
            pin.InputOption.InputType.Value = PIN_INPUT_TYPE;
            pin.InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pin.InputOption.Reset.Value = RESET_ONOFF;

            pin.OutputOption.OutputCurrent.Value = OUTPUT_CURRENT;
            // The output current is assigned first, so the text regenerated for this VDD matches
            // the new value.
            NY3LARule.ModifyOutputCurrentString(pin.OutputOption, vdd);
            pin.OutputOption.OutputType.Value = OUTPUT_TYPE;

            pin.Range.Enabled = pin.IO.Value == PinIoModeType.Input;
        }
    }
}
