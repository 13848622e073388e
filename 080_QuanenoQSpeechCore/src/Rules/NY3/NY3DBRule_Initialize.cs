/*
 * Resets an NY3 project to its defaults. Excuse initializes the info and chip, writes fixed option
 * values, and configures pins P10, P11, P20, P41 and P43 through InitializePinOption. It then
 * assigns the motor-recover and key pins, reinitializes the voice, mute and both sentence tables,
 * and finally recomputes the total ROM size. The public constants hold most default values, but
 * the mode switch, VDD, PWM and play speed are written as literals inside Excuse.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// Implements IRule directly instead of deriving from AbstractRule, so it has no changed value
    /// and keeps its own Project reference.
    /// </summary>
    class NY3DBRule_Initialize : IRule
    {
        #region Options

        /// <summary>
        /// Default option values written by Excuse. As C# constants they are compiled into any code
        /// that reads them, so other assemblies see a changed value only after they are rebuilt.
        /// </summary>
        public const SwitchType OPTION_ONE_WIRE = SwitchType.ON;

        /// <summary>
        /// Motor recover starts on; Excuse pairs it with output pin P20, input pin P43 and
        /// OPTION_MOTOR_RECOVER_SIGNAL.
        /// </summary>
        public const SwitchType OPTION_MOTOR_RECOVER = SwitchType.ON;

        public const RecoverSignalType OPTION_MOTOR_RECOVER_SIGNAL = RecoverSignalType.DEBOUNCE_100_MS;

        public const SwitchType OPTION_SPECIAL_SC = SwitchType.ON;

        public const SwitchType OPTION_POP_TOOGLE_ON_OFF = SwitchType.ON;

        /// <summary>
        /// LVR starts OFF, but OPTION_LVR_VOLTAGE is still written, so the voltage already has a
        /// defined value if LVR is later switched on.
        /// </summary>
        public const SwitchType OPTION_LVR = SwitchType.OFF;

        public const VoltageType OPTION_LVR_VOLTAGE = VoltageType.V21;

        public const SwitchType OPTION_ANTI_NOISE_DEBOUNCE = SwitchType.ON;

        public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.ON;

        public const SwitchType OPTION_POP_INTERRUPT = SwitchType.ON;

        public const SwitchType OPTION_TABLE_RANDOM = SwitchType.ON;

        public const InternalFeedbackType OPTION_INTERNAL_FEEDBACK = InternalFeedbackType.DISABLE;

        public const OKYSentenceType OPTION_OKY1_SENTENCE = OKYSentenceType.ENABLE;

        #endregion Options

        #region Pin Options
        /// <summary>
        /// Trigger-mode and debounce defaults go into both input option sets of all five pins, and
        /// input type and sink current go to all five as well. PIN_TRIGGER_FUNCTION and
        /// PIN_RESET_ONOFF are written only to P10 and P43.
        /// </summary>
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.BOTH;

        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.High;

        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.BOTH;

        public const DebounceType PIN_DEBOUNCE = DebounceType.ON;

        public const PinInputType PIN_INPUT_TYPE = PinInputType.INTERNAL_PULL_HIGH_FILL;

        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.PULSE_LV;

        public const OKYResetSwitch PIN_RESET_ONOFF = OKYResetSwitch.ON;

        public const SinkCurrentType PIN_SINK_CURRENT = SinkCurrentType.LV0;

        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.COMPLEMENT;

        /// <summary>
        /// Although listed with the pin defaults, this and OPTION_TWO_KEY_PRIORITY are project-wide
        /// options set in Excuse.
        /// </summary>
        public const Decibel OPTION_PWM_ANTINOISE = Decibel.dB_25;

        public const KeyPriorityType OPTION_TWO_KEY_PRIORITY = KeyPriorityType.PWMKey;
        #endregion

        protected QSpeechProject Project { get; }

        public NY3DBRule_Initialize(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();

            Project.Chip.Initialization();

            // The cast requires Project.Option to be an NY3Option; any other type throws
            // InvalidCastException before anything below is written.
            NY3Option option = (NY3Option)Project.Option;

            option.MotorRecover.Value = OPTION_MOTOR_RECOVER;
            option.SpecialSC.Value = OPTION_SPECIAL_SC;
            option.ToggleOnOff.Value = OPTION_POP_TOOGLE_ON_OFF;
            // ModeSwitch is set ON with a literal rather than a constant, as are VDD, PWM and play
            // speed below; change those values here.
            option.ModeSwitch.Value = SwitchType.ON;
            option.OneWire.Value = OPTION_ONE_WIRE;

            option.VDD.Value = VoltageType.V48;
            option.PWM.Value = PWMTypes.PWM44k1Hz;
            option.PlaySpeed.Value = PlaySpeed.F8000;
            option.AntiNoise.Value = OPTION_ANTI_NOISE_DEBOUNCE;
            option.InternalFeedback.Value = OPTION_INTERNAL_FEEDBACK;
            option.PowerOnPlay.Value = OPTION_POWER_ON_LOOP;
            option.KeyPriority.Value = OPTION_TWO_KEY_PRIORITY;
            option.PauseResume.Value = OPTION_POP_INTERRUPT;
            option.TableRandom.Value = OPTION_TABLE_RANDOM;
            option.OKY1Sentence.Value = OPTION_OKY1_SENTENCE;
            option.LVR.Value = OPTION_LVR;
            option.LVRVoltage.Value = OPTION_LVR_VOLTAGE;
            option.PWMAntiNoise.Value = OPTION_PWM_ANTINOISE;

            // Pins are configured before the motor-recover and key assignments below, which refer
            // to P20, P43 and P41.
            InitializePinOption();            

            option.MotorRecover.OutputPin.Value = PinType.P20;
            option.MotorRecover.InputPin.Value = PinType.P43;
            option.MotorRecover.Signal.Value = OPTION_MOTOR_RECOVER_SIGNAL;

            // P43 serves twice: it is both the motor-recover input and the special SC key.
            option.SpecialSC.Key.Value = PinType.P43;
            option.ModeSwitch.Key.Value = PinType.P41;

            // The section and sentence tables are reinitialized after the options are set. Page 1
            // of the step table is then enabled and PAGE23 disabled.
            Project.VoiceSection.Initialize();
            Project.MuteSection.Initialize();
            Project.Sentences.Initialize();
            Project.Sentences_Page2.Initialize();

            Project.Sentences[StepTableType.PAGE01].Enabled = true;
            Project.Sentences[StepTableType.PAGE23].Enabled = false;
            // The chained assignment disables the POP sentence in both sentence tables at once.
            Project.Sentences.POPSentence.Enabled=
                Project.Sentences_Page2.POPSentence.Enabled = false;
            // The total ROM size is recomputed last, once every section has been reinitialized.
            Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Writes default settings into the pin dictionary. Each indexer access throws
        /// KeyNotFoundException if Project.Pins yields no entry for that pin, so all five pins must
        /// be present. Input options are filled even for output pins, so their values are defined
        /// if a pin is switched to input.
        /// </summary>
        private void InitializePinOption() {
            Dictionary<PinType, NY3Pin> dic = OptionFactory.GetPins<NY3Pin>(Project.Pins);
            // P10
            dic[PinType.P10].IO.Value = PinIoModeType.INPUT;
            // P10 alone starts in INPUT mode; the other four pins start as outputs.
            dic[PinType.P10].IO.Enabled = true;
            dic[PinType.P10].InputOption.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P10].InputOption.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P10].InputOption.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P10].InputOption.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P10].InputOption.InputType.Value = PIN_INPUT_TYPE;
            dic[PinType.P10].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            dic[PinType.P10].InputOption.Reset.Value = PIN_RESET_ONOFF;
            dic[PinType.P10].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P10].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P10].InputOption_2nd.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P10].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P10].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            dic[PinType.P10].OutputOption.OutputType.Value = PinOutputType.PUSH_PULL;
            // Only P10 and P43 also receive trigger function, reset and sentence-range settings,
            // and their range sentence types begin disabled.
            dic[PinType.P10].Range.SentenceType.Enabled = false;
            dic[PinType.P10].Range_2nd.SentenceType.Enabled = false;

            // P11
            dic[PinType.P11].IO.Value = PinIoModeType.OUTPUT;
            dic[PinType.P11].IO.Enabled = true;
            dic[PinType.P11].InputOption.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P11].InputOption.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P11].InputOption.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P11].InputOption.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P11].InputOption.InputType.Value = PIN_INPUT_TYPE;
            dic[PinType.P11].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P11].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P11].InputOption_2nd.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P11].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P11].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            dic[PinType.P11].OutputOption.OutputType.Value = PinOutputType.PUSH_PULL;

            // P20
            dic[PinType.P20].IO.Value = PinIoModeType.OUTPUT;
            dic[PinType.P20].IO.Enabled = true;
            dic[PinType.P20].InputOption.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P20].InputOption.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P20].InputOption.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P20].InputOption.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P20].InputOption.InputType.Value = PIN_INPUT_TYPE;
            dic[PinType.P20].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P20].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P20].InputOption_2nd.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P20].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P20].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            dic[PinType.P20].OutputOption.OutputType.Value = PinOutputType.PUSH_PULL;

            // P41
            dic[PinType.P41].IO.Value = PinIoModeType.OUTPUT;
            dic[PinType.P41].IO.Enabled = true;
            dic[PinType.P41].InputOption.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P41].InputOption.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P41].InputOption.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P41].InputOption.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P41].InputOption.InputType.Value = PIN_INPUT_TYPE;
            dic[PinType.P41].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P41].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P41].InputOption_2nd.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P41].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P41].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            dic[PinType.P41].OutputOption.OutputType.Value = PinOutputType.PUSH_PULL;

            // P43
            dic[PinType.P43].IO.Value = PinIoModeType.OUTPUT;
            dic[PinType.P43].IO.Enabled = true;
            dic[PinType.P43].InputOption.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P43].InputOption.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P43].InputOption.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P43].InputOption.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P43].InputOption.InputType.Value = PIN_INPUT_TYPE;
            dic[PinType.P43].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            dic[PinType.P43].InputOption.Reset.Value = PIN_RESET_ONOFF;
            dic[PinType.P43].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            dic[PinType.P43].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            dic[PinType.P43].InputOption_2nd.TriggerMode.RI.Value = PIN_RI;
            dic[PinType.P43].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;

            dic[PinType.P43].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            dic[PinType.P43].OutputOption.OutputType.Value = PinOutputType.PUSH_PULL;
            dic[PinType.P43].Range.SentenceType.Enabled = false;
            // P43's two ranges also point at PAGE23, which Excuse disables in the step table.
            dic[PinType.P43].Range.SentenceType.Value = StepTableType.PAGE23;
            dic[PinType.P43].Range_2nd.SentenceType.Enabled = false;
            dic[PinType.P43].Range_2nd.SentenceType.Value = StepTableType.PAGE23;
        }
    }
}
