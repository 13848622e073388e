/*
 * Puts an NY3 project into its default state. Excuse reinitializes the project info and the chip.
 * It writes a fixed default into each NY3Option field and sets input, second-input and output
 * defaults on pins PE0, PE1, PE2, PE3 and PE5. It then reinitializes the voice and mute sections
 * and both sentence pages, and recomputes the total ROM size last. The constants hold the defaults
 * shared by the option and pin setup. Project.Option must be an NY3Option and every Pins value an
 * NY3Pin, or a cast throws InvalidCastException.
 */
using System;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_Initialize : IRule
    {
        /// <summary>
        /// Shared defaults for the option and pin setup below; a change to a pin constant reaches
        /// every one of the five pins that reads it.
        /// </summary>
        public const SwitchType OPTION_POP_TOOGLE_ON_OFF = SwitchType.Enable;
        public const SwitchType OPTION_LVR = SwitchType.Disable;
        public const SwitchType OPTION_ANTI_NOISE_DEBOUNCE = SwitchType.Enable;
        public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.Enable;
        public const SwitchType OPTION_POP_INTERRUPT = SwitchType.Enable;
        public const InternalFeedbackType OPTION_INTERNAL_FEEDBACK = InternalFeedbackType.NonFeedback;
        /// <summary>
        /// Trigger-mode and debounce defaults go to both the first and the second input option set
        /// of each configured pin.
        /// </summary>
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.RisingEdge;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.RisingEdge_OldHight;
        public const PinTriggerMode3 PIN_IR = PinTriggerMode3.Edge;
        public const DebounceType PIN_DEBOUNCE = DebounceType.Enable;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.PullUp;
        /// <summary>
        /// Trigger function and reset defaults are written only on PE0 and PE5.
        /// </summary>
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.NormalTrigger;
        public const OKYResetSwitch PIN_RESET_ONOFF = OKYResetSwitch.Enable;
        public const SinkCurrentType PIN_SINK_CURRENT = SinkCurrentType.One;
        /// <summary>
        /// Keying is the output type for PE0, PE1 and PE2; PE3 and PE5 get MusicPWM instead.
        /// </summary>
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.Keying;
        public const VoltageType OPTION_LVR_VOLTAGE = VoltageType.VDD21V;
        public const Decibel OPTION_PWM_ANTINOISE = Decibel.Disable;

        /// <summary>
        /// The class implements IRule directly instead of deriving from a base rule, so it keeps
        /// its own project reference, assigned once in the constructor.
        /// </summary>
        protected QSpeechProject Project
        {
            get;
        }

        public NY3MARule_Initialize(QSpeechProject project)
        {
            this.Project = project;
        }

        /// <summary>
        /// Order matters here. Info and Chip are initialized before options and pins are written.
        /// The Step1 and POP Enabled flags are set after the sentence collections' Initialize
        /// calls, so they are the last values written. The ROM total is computed after all sections
        /// are reset.
        /// </summary>
        public void Excuse()
        {
            this.Project.Info.Initialize();
            this.Project.Chip.Initialization();
            // Throws InvalidCastException if the project option is not an NY3Option.
            var option = (NY3Option)this.Project.Option;
            option.ToggleOnOff.Value = OPTION_POP_TOOGLE_ON_OFF;
            // Mode switch, VDD, PWM, play speed, key priority and table random take literal
            // defaults here rather than class constants.
            option.ModeSwitch.Value = SwitchType.Enable;
            option.VDD.Value = VoltageType.VDD4V8;
            option.PWM.Value = PWMTypes.PWM;
            option.PlaySpeed.Value = PlaySpeed.F8000;
            option.AntiNoise.Value = OPTION_ANTI_NOISE_DEBOUNCE;
            option.InternalFeedback.Value = OPTION_INTERNAL_FEEDBACK;
            option.PowerOnPlay.Value = OPTION_POWER_ON_LOOP;
            option.KeyPriority.Value = KeyPriorityType.Off;
            option.PauseResume.Value = OPTION_POP_INTERRUPT;
            option.TableRandom.Value = SwitchType.Enable;
            option.LVR.Value = OPTION_LVR;
            option.LVRVoltage.Value = OPTION_LVR_VOLTAGE;
            option.PWMAntiNoise.Value = OPTION_PWM_ANTINOISE;
            // Pin defaults are written after the option fields and before the sections and
            // sentences are reset.
            this.InitializePinOption();
            this.Project.VoiceSection.Initialize();
            this.Project.MuteSection.Initialize();
            this.Project.Sentences.Initialize();
            this.Project.Sentences_Page2.Initialize();
            // Only Step1 is enabled; the POP sentence on each page starts disabled.
            this.Project.Sentences[StepTableType.Step1].Enabled = true;
            this.Project.Sentences.POPSentence.Enabled = false;
            this.Project.Sentences_Page2.POPSentence.Enabled = false;
            // Computed from the freshly reset sections and sentences.
            this.Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Writes defaults to PE0, PE1, PE2, PE3 and PE5 only; other pins in the collection are
        /// left as they are. Each of these keys must be in Project.Pins, or the dictionary indexer
        /// throws KeyNotFoundException.
        /// </summary>
        private void InitializePinOption()
        {
            // Each value is cast once here so the lines below index typed NY3Pin objects; a value
            // that is not an NY3Pin throws InvalidCastException.
            var pins = this.Project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin)pin.Value);
            //1PE00
            pins[PinType.PE0].IO.Value = PinIoModeType.Input;
            pins[PinType.PE0].IO.Enabled = true;
            //2PE00 in
            pins[PinType.PE0].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE0].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE0].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE0].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PE0].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.PE0].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pins[PinType.PE0].InputOption.Reset.Value = PIN_RESET_ONOFF;
            //2PE00 in 2nd
            pins[PinType.PE0].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE0].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE0].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE0].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            //2PE00 out
            pins[PinType.PE0].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.PE0].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
            // PE0 alone has the sentence type of both its ranges disabled.
            pins[PinType.PE0].Range.SentenceType.Enabled = false;
            pins[PinType.PE0].Range_2nd.SentenceType.Enabled = false;
            //1PE01
            pins[PinType.PE1].IO.Value = PinIoModeType.Input;
            pins[PinType.PE1].IO.Enabled = true;
            //2PE01 in
            pins[PinType.PE1].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE1].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE1].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE1].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PE1].InputOption.InputType.Value = PIN_INPUT_TYPE;
            //2PE01 in 2nd
            pins[PinType.PE1].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE1].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE1].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE1].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            //2PE01 out
            pins[PinType.PE1].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.PE1].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
            //1PE02
            pins[PinType.PE2].IO.Value = PinIoModeType.Input;
            pins[PinType.PE2].IO.Enabled = true;
            //2PE02 in
            pins[PinType.PE2].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE2].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE2].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE2].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PE2].InputOption.InputType.Value = PIN_INPUT_TYPE;
            //2PE02 in 2nd
            pins[PinType.PE2].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE2].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE2].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE2].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            //2PE02 out
            pins[PinType.PE2].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.PE2].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
            //1PE03
            pins[PinType.PE3].IO.Value = PinIoModeType.Output;
            pins[PinType.PE3].IO.Enabled = true;
            //2PE03 in
            pins[PinType.PE3].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE3].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE3].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE3].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PE3].InputOption.InputType.Value = PIN_INPUT_TYPE;
            //2PE03 in 2nd
            pins[PinType.PE3].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE3].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE3].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE3].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            //2PE03 out
            pins[PinType.PE3].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            // Overrides the shared Keying default; PE5 below gets MusicPWM as well.
            pins[PinType.PE3].OutputOption.OutputType.Value = PinOutputType.MusicPWM;
            //1PE05
            pins[PinType.PE5].IO.Value = PinIoModeType.Output;
            pins[PinType.PE5].IO.Enabled = true;
            //2PE05 in
            pins[PinType.PE5].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE5].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE5].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE5].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PE5].InputOption.InputType.Value = PIN_INPUT_TYPE;
            // PE5 gets trigger function and reset like PE0, even though it starts as an output.
            pins[PinType.PE5].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pins[PinType.PE5].InputOption.Reset.Value = PIN_RESET_ONOFF;
            //2PE05 in 2nd
            pins[PinType.PE5].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PE5].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PE5].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.PE5].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            //2PE05 out
            pins[PinType.PE5].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.PE5].OutputOption.OutputType.Value = PinOutputType.MusicPWM;
        }
    }
}
