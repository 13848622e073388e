/*
 * Resets an NY3PE project to its default state. The public constants hold the default option and
 * pin values. Excuse resets info and chip, writes the option defaults, sets up IO1, IO2 and IO3
 * through InitializePinOption, labels the one-wire key choices, and reinitializes the voice and
 * mute sections and the sentence tables before recomputing total ROM size. Values are written
 * directly, and none of the dependent NY3PERule rules are run.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;
    using System.Collections.Generic;
    using System.Linq;

    internal class NY3PERule_Initialize : IRule
    {
        #region Option

        /// <summary>
        /// Default option values that Excuse writes into the NY3Option.
        /// </summary>
        public const SwitchType OPTION_OKY2_SELECT = SwitchType.Off;
        public const SwitchType OPTION_ONE_WIRE = SwitchType.Off;
        /// <summary>
        /// Default one-wire key pin, set only after the pins have been initialized.
        /// </summary>
        public const PinType OPTION_ONE_WIRE_KEY = PinType.IO1;
        public const SwitchType OPTION_TOGGLE_ON_OFF = SwitchType.Off;
        public const VoltageType OPTION_VDD = VoltageType.Vdd_2_0V;
        public const SwitchType OPTION_LVR = SwitchType.On;
        public const SwitchType OPTION_ANTI_NOISE_DEBOUNCE = SwitchType.Off;
        public const SwitchType OPTION_POWER_ON_PLAY = SwitchType.Off;
        public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.Off;
        public const SwitchType OPTION_POP_INTERRUPT = SwitchType.Off;
        public const KeyPriorityType OPTION_KEY_PRIORITY = KeyPriorityType.None;
        public const InternalFeedbackType OPTION_INTERNAL_FEEDBACK = InternalFeedbackType.None;
        #endregion Option

        #region Pin

        /// <summary>
        /// Default pin settings shared by IO1, IO2 and IO3. IO2 and IO3 replace the output type
        /// with OpenDrain, and IO2 gets no trigger function or reset value.
        /// </summary>
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.EL;

        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.Disabled;

        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.Disabled;

        public const DebounceType PIN_DEBOUNCE = DebounceType.Low_8MS;

        public const PinInputType PIN_INPUT_TYPE = PinInputType.Pull_Up;

        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.Single;

        public const OKYResetSwitch PIN_RESET_ONOFF = OKYResetSwitch.Off;

        public const SinkCurrentType PIN_SINK_CURRENT = SinkCurrentType.Level_0;

        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.CMOS;

        /// <summary>
        /// Although it sits in the Pin region, this is written to option.OKY1Sentence.
        /// </summary>
        public const OKYSentenceType OPTION_OKY1_SENTENCE = OKYSentenceType.None;

        #endregion Pin

        /// <summary>
        /// The project this rule resets, set once by the constructor.
        /// </summary>
        protected QSpeechProject Project { get; }

        public NY3PERule_Initialize(QSpeechProject project)
        {
            this.Project = project;
        }

        #region IRule Members

        public void Excuse()
        {
            this.Project.Info.Initialize();
            this.Project.Chip.Initialization();

            // The cast expects the project option to be an NY3Option; any other type throws
            // InvalidCastException.
            var option = (NY3Option)this.Project.Option;

            option.Oky2Select.Value = OPTION_OKY2_SELECT;

            #region Option

            option.OneWire.Value = OPTION_ONE_WIRE;
            option.ToggleOnOff.Value = OPTION_TOGGLE_ON_OFF;
            option.VDD.Value = OPTION_VDD;
            option.OKY1Sentence.Value = OPTION_OKY1_SENTENCE;
            option.LVR.Value = OPTION_LVR;
            option.PowerOnPlay.Value = OPTION_POWER_ON_PLAY;
            option.PowerOnLoop.Value = OPTION_POWER_ON_LOOP;
            option.POPInterrupt.Value = OPTION_POP_INTERRUPT;
            option.KeyPriority.Value = OPTION_KEY_PRIORITY;
            option.AntiNoise.Value = OPTION_ANTI_NOISE_DEBOUNCE;
            option.InternalFeedback.Value = OPTION_INTERNAL_FEEDBACK;

            #endregion Option

            #region Pin

            this.InitializePinOption();

            option.OneWire.Key.Value = OPTION_ONE_WIRE_KEY;
            // Display text for the one-wire key choices: IO1 is shown as OKY1 and IO3 as
            // OKY1+OKY2.
            var pinSignalKV = new Dictionary<PinType, string>()
                              {
                                  {
                                      PinType.IO1
                                      , "OKY1"
                                  }
                                  ,
                                  {
                                      PinType.IO3
                                      , "OKY1+OKY2"
                                  }
                              };

            // Only pins already present in the key's choice list get a label, so pins missing from
            // that list are skipped.
            foreach (KeyValuePair<PinType, string> kvp in pinSignalKV.Where(type => option.OneWire.Key.List.Contains(type.Key)))
            {
                option.OneWire.Key.List[kvp.Key].Text = kvp.Value;
            }

            #endregion Pin

            #region VoiceSection

            this.Project.VoiceSection.Initialize();
            this.Project.MuteSection.Initialize();

            #endregion VoiceSection

            #region Steps

            this.Project.Sentences.Initialize();
            // Only the IO1 sentence table starts enabled. The IO3 table and the POP sentences on
            // both pages start disabled, which matches IO3 being disabled in InitializePinOption.
            this.Project.Sentences[StepTableType.IO1].Enabled = true;
            this.Project.Sentences[StepTableType.IO3].Enabled = false;
            this.Project.Sentences.POPSentence.Enabled = false;
            this.Project.Sentences_Page2.POPSentence.Enabled = false;

            #endregion Steps

            // Total ROM size is recomputed last, after the sections and sentences have been reset.
            this.Project.CaculateTotalRomSize();
        }

        #endregion IRule Members

        /// <summary>
        /// Sets the pin defaults: IO1 is an enabled input, IO2 an enabled open-drain output, and
        /// IO3 a disabled open-drain output whose IO mode, sentence range and sink current are also
        /// disabled. It looks each pin up by indexer, so it expects the pins collection to hold
        /// IO1, IO2 and IO3.
        /// </summary>
        private void InitializePinOption()
        {
            var pins = OptionFactory.GetPins<NY3Pin>(this.Project.Pins);

            #region IO1

            pins[PinType.IO1].IO.Value = PinIoModeType.Input;
            pins[PinType.IO1].IO.Enabled = true;

            pins[PinType.IO1].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.IO1].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.IO1].InputOption.TriggerMode.RI.Value = PIN_RI;
            pins[PinType.IO1].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.IO1].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.IO1].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pins[PinType.IO1].InputOption.Reset.Value = PIN_RESET_ONOFF;

            pins[PinType.IO1].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.IO1].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
            // IO1's sentence-type selector is disabled, and its value is not set here.
            pins[PinType.IO1].Range.SentenceType.Enabled = false;

            #endregion IO1

            #region IO2

            pins[PinType.IO2].IO.Value = PinIoModeType.Output;
            pins[PinType.IO2].IO.Enabled = true;

            pins[PinType.IO2].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.IO2].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.IO2].InputOption.TriggerMode.RI.Value = PIN_RI;
            pins[PinType.IO2].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.IO2].InputOption.InputType.Value = PIN_INPUT_TYPE;

            pins[PinType.IO2].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.IO2].OutputOption.OutputType.Value = PinOutputType.OpenDrain;

            #endregion IO2

            #region IO3

            // IO3 starts disabled, but its input and output settings are still filled in, so they
            // hold the defaults if it is enabled later.
            pins[PinType.IO3].Enabled = false;

            pins[PinType.IO3].IO.Value = PinIoModeType.Output;

            pins[PinType.IO3].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.IO3].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.IO3].InputOption.TriggerMode.RI.Value = PIN_RI;
            pins[PinType.IO3].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.IO3].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.IO3].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pins[PinType.IO3].InputOption.Reset.Value = PIN_RESET_ONOFF;

            pins[PinType.IO3].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.IO3].OutputOption.OutputType.Value = PinOutputType.OpenDrain;
            // The sentence type is preset to the IO3 table even though its selector is disabled.
            pins[PinType.IO3].Range.SentenceType.Value = StepTableType.IO3;
            pins[PinType.IO3].Range.SentenceType.Enabled = false;
            pins[PinType.IO3].OutputOption.SinkCurrent.Enabled = false;

            pins[PinType.IO3].IO.Enabled = false;

            #endregion IO3
        }
    }
}
