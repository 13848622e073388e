/*
 * Resets an NY3 project to its default state: project info and chip first, then every option and
 * the pins PIN1, PIN2 and PIN6, then the voice and mute sections and the sentence tables. Excuse
 * casts the project option to NY3Option and writes each default directly. InitializePinOption
 * fills the three pins in the middle of that sequence, before motor recover, special SC and
 * one-wire are pointed at their pins. The total ROM size is computed only after the sections and
 * sentences are reset, so it reads their reset state.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_Initialize : IRule
    {
        /// <summary>
        /// Default values for the NY3 options. Excuse writes literal values equal to these instead
        /// of reading them, so changing a constant here does not change the applied default.
        /// </summary>
        public const SwitchType OPTION_ONE_WIRE = SwitchType.ON;
        public const SwitchType OPTION_TOGGLE_ON_OFF = SwitchType.ON;
        public const VoltageType OPTION_VDD = VoltageType.V3_00;
        public const PWMTypes OPTION_PWM = PWMTypes.LP;
        public const SwitchType OPTION_MOTOR_RECOVER = SwitchType.ON;
        public const RecoverSignalType OPTION_MOTOR_RECOVER_SIGNAL = RecoverSignalType.RM_P;
        public const SwitchType OPTION_SPECIAL_SC = SwitchType.ON;
        public const SwitchType OPTION_TOOGLE_ON_OFF = SwitchType.ON;
        public const SwitchType OPTION_LVR = SwitchType.OFF;
        public const VoltageType OPTION_LVR_VOLTAGE = VoltageType.V2_10;
        public const SwitchType OPTION_ANTI_NOISE_DEBOUNCE = SwitchType.ON;
        public const SwitchType OPTION_POWER_ON_PLAY = SwitchType.ON;
        public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.ON;
        public const SwitchType OPTION_POP_INTERRUPT = SwitchType.ON;
        public const InternalFeedbackType OPTION_INTERNAL_FEEDBACK = InternalFeedbackType.OFF;
        public const OKYSentenceType OPTION_OKY1_SENTENCE = OKYSentenceType.T64;

        /// <summary>
        /// InitializePinOption reads these for trigger mode, debounce, input type, trigger
        /// function, reset and sink current. Output type is written as Speaker directly.
        /// </summary>
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.Improved;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.Sensitive;
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.Unnormal;
        public const DebounceType PIN_DEBOUNCE = DebounceType.S30ms;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.NMOS;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.PU_OR;
        public const OKYResetSwitch PIN_RESET_ONOFF = OKYResetSwitch.ON;
        public const SinkCurrentType PIN_SINK_CURRENT = SinkCurrentType.MA10;
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.Motor;
        public const Decibel OPTION_PWM_ANTINOISE = Decibel.DB_0;
        public const KeyPriorityType OPTION_TWO_KEY_PRIORITY = KeyPriorityType.In_Sentence_0;

        /// <summary>
        /// The project whose settings are overwritten; it is set once by the constructor.
        /// </summary>
        protected QSpeechProject Project { get; }

        public NY3PDRule_Initialize(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
            Project.Chip.Initialization();

            // Direct cast: if the project's Option is not an NY3Option, this throws
            // InvalidCastException after info and chip are already reset.
            var option = (NY3Option)Project.Option;
            option.MotorRecover.Value = SwitchType.ON;
            option.SpecialSC.Value = SwitchType.ON;
            option.OneWire.Value = SwitchType.ON;
            option.ToggleOnOff.Value = SwitchType.ON;
            option.VDD.Value = VoltageType.V3_00;
            option.PWM.Value = PWMTypes.LP;
            option.PlaySpeed.Value = PlaySpeed.F8000;
            option.AntiNoise.Value = SwitchType.ON;
            option.InternalFeedback.Value = InternalFeedbackType.OFF;
            option.PowerOnPlay.Value = SwitchType.ON;
            option.PowerOnLoop.Value = SwitchType.ON;
            option.POPInterrupt.Value = SwitchType.ON;
            option.KeyPriority.Value = KeyPriorityType.In_Sentence_0;
            option.PauseResume.Value = SwitchType.ON;
            option.TableRandom.Value = SwitchType.ON;

            // Selects T64, then relabels the sentence-count choices. An entry is labelled only if
            // the option's list contains that key, so a list holding just T64 gets the "64" label
            // and T128 is skipped.
            option.OKY1Sentence.Value = OKYSentenceType.T64;
            var items = new Dictionary<OKYSentenceType, string>();
            items.Add(OKYSentenceType.T64, "64");
            items.Add(OKYSentenceType.T128, "128");
            foreach (var kv in items.Where(type => option.OKY1Sentence.List.Contains(type.Key)))
            {
                option.OKY1Sentence.List[kv.Key].Text = kv.Value;
            }

            option.LVR.Value = SwitchType.OFF;
            option.LVRVoltage.Value = VoltageType.V2_10;

            // The pins are filled before the motor recover, special SC and one-wire pin choices
            // below are set.
            InitializePinOption();

            // Motor recover uses PIN1 as its output pin and PIN6 as its input pin. Special SC keys
            // on PIN6, and one-wire keys on PIN2, the pin set to Input above.
            option.MotorRecover.OutputPin.Value = PinType.PIN1;
            option.MotorRecover.InputPin.Value = PinType.PIN6;
            option.MotorRecover.Signal.Value = RecoverSignalType.RM_P;
            option.SpecialSC.Key.Value = PinType.PIN6;
            option.OneWire.Key.Value = PinType.PIN2;
            // Same labelling pattern as the sentence choices: PIN2 shows as "OKY1" and PIN6 as
            // "OKY1+OKY2", each only if the one-wire key list contains it.
            var items2 = new Dictionary<PinType, string>();
            items2.Add(PinType.PIN2, "OKY1");
            items2.Add(PinType.PIN6, "OKY1+OKY2");
            foreach (var kv in items2.Where(type => option.OneWire.Key.List.Contains(type.Key)))
            {
                option.OneWire.Key.List[kv.Key].Text = kv.Value;
            }

            Project.VoiceSection.Initialize();
            Project.MuteSection.Initialize();

            Project.Sentences.Initialize();
            // Only step table ST0 starts enabled; ST1 and the power-on-play sentence start
            // disabled.
            Project.Sentences[StepTableType.ST0].Enabled = true;
            Project.Sentences[StepTableType.ST1].Enabled = false;
            Project.Sentences.POPSentence.Enabled = false;

            Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Writes the start-up configuration of PIN2, PIN1 and PIN6 from the PIN_ constants, each
        /// indexed by its PinType. Other pins are left as they are.
        /// </summary>
        private void InitializePinOption()
        {
            var targets = OptionFactory.GetPins<NY3Pin>(Project.Pins);

            // PIN2 is the only input pin. Its sentence range is locked (Enabled false) on ST0, and
            // its output type is still preset to Speaker.
            targets[PinType.PIN2].IO.Value = PinIoModeType.Input;
            targets[PinType.PIN2].IO.Enabled = true;
            targets[PinType.PIN2].InputOption.TriggerMode.EL.Value = PIN_EL;
            targets[PinType.PIN2].InputOption.TriggerMode.UH.Value = PIN_UH;
            targets[PinType.PIN2].InputOption.TriggerMode.RI.Value = PIN_RI;
            targets[PinType.PIN2].InputOption.Debounce.Value = PIN_DEBOUNCE;
            targets[PinType.PIN2].InputOption.InputType.Value = PIN_INPUT_TYPE;
            targets[PinType.PIN2].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            targets[PinType.PIN2].InputOption.Reset.Value = PIN_RESET_ONOFF;
            targets[PinType.PIN2].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            targets[PinType.PIN2].OutputOption.OutputType.Value = PinOutputType.Speaker;
            targets[PinType.PIN2].Range.SentenceType.Enabled = false;
            targets[PinType.PIN2].Range.SentenceType.Value = StepTableType.ST0;

            // PIN1 is an output. Unlike PIN2 and PIN6, it gets no trigger function or reset value,
            // and its sentence range is set to ST0 without changing its Enabled flag.
            targets[PinType.PIN1].IO.Value = PinIoModeType.Output;
            targets[PinType.PIN1].IO.Enabled = true;
            targets[PinType.PIN1].InputOption.TriggerMode.EL.Value = PIN_EL;
            targets[PinType.PIN1].InputOption.TriggerMode.UH.Value = PIN_UH;
            targets[PinType.PIN1].InputOption.TriggerMode.RI.Value = PIN_RI;
            targets[PinType.PIN1].InputOption.Debounce.Value = PIN_DEBOUNCE;
            targets[PinType.PIN1].InputOption.InputType.Value = PIN_INPUT_TYPE;
            targets[PinType.PIN1].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            targets[PinType.PIN1].OutputOption.OutputType.Value = PinOutputType.Speaker;
            targets[PinType.PIN1].Range.SentenceType.Value = StepTableType.ST0;

            // PIN6 is an output like PIN1 but keeps the full input preset. Its locked sentence
            // range points at ST1, which Excuse leaves disabled.
            targets[PinType.PIN6].IO.Value = PinIoModeType.Output;
            targets[PinType.PIN6].IO.Enabled = true;
            targets[PinType.PIN6].InputOption.TriggerMode.EL.Value = PIN_EL;
            targets[PinType.PIN6].InputOption.TriggerMode.UH.Value = PIN_UH;
            targets[PinType.PIN6].InputOption.TriggerMode.RI.Value = PIN_RI;
            targets[PinType.PIN6].InputOption.Debounce.Value = PIN_DEBOUNCE;
            targets[PinType.PIN6].InputOption.InputType.Value = PIN_INPUT_TYPE;
            targets[PinType.PIN6].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            targets[PinType.PIN6].InputOption.Reset.Value = PIN_RESET_ONOFF;
            targets[PinType.PIN6].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            targets[PinType.PIN6].OutputOption.OutputType.Value = PinOutputType.Speaker;
            targets[PinType.PIN6].Range.SentenceType.Enabled = false;
            targets[PinType.PIN6].Range.SentenceType.Value = StepTableType.ST1;
        }
    }
}
