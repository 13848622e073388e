/*
 * Resets a project to the NY3CB defaults. Info and chip are reinitialized, each option is given a
 * fixed default value, and pins A3, B1 and B2 receive their IO mode and input/output settings. The
 * voice, mute and sentence tables are then reset before the total ROM size is recomputed. The
 * public constants hold those defaults so other code can refer to them. Excuse needs a project
 * whose Option is an NY3Option and whose pins include A3, B1 and B2; otherwise the cast or the
 * dictionary lookups throw.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 初始化選項
    /// </summary>
    internal class NY3CBRule_Initialize : IRule
    {
        /// <summary>
        /// One-wire mode defaults to on, with PinA3 as its key pin; the key is assigned after all
        /// the option switches.
        /// </summary>
        public const SwitchType OPTION_ONE_WIRE = SwitchType.ON;
        public const PinType OPTION_ONE_WIRE_KEY = PinType.PinA3;
        public const SwitchType OPTION_TOGGLE_ON_OFF = SwitchType.ON;
        public const VoltageType OPTION_VDD = VoltageType.V3_3;
        public const PWMTypes OPTION_PWM = PWMTypes.PWM_All;
        public const SwitchType OPTION_LVR = SwitchType.OFF;
        public const VoltageType OPTION_LVR_VOLTAGE = VoltageType.LVR_2V;
        public const SwitchType OPTION_ANTI_NOISE_DEBOUNCE = SwitchType.ON;
        public const SwitchType OPTION_POWER_ON_PLAY = SwitchType.ON;
        public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.ON;
        public const SwitchType OPTION_POP_INTERRUPT = SwitchType.ON;
        public const InternalFeedbackType OPTION_INTERNAL_FEEDBACK = InternalFeedbackType.Disable;
        public const Decibel OPTION_PWM_ANTINOISE = Decibel.dB12;
        /// <summary>
        /// Trigger-mode defaults shared by the three pins: edge triggering is disabled, EL and RI
        /// are set to level-to-play, and UH is set to level-to-halt.
        /// </summary>
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.EdgeDisable_LevelToPlay;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.EdgeDisable_LevelToHalt;
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.EdgeDisable_LevelToPlay;
        /// <summary>
        /// Input and output defaults. InitializePinOption applies them to each pin, except that B1
        /// and B2 get PMOS instead of the CMOS output type.
        /// </summary>
        public const DebounceType PIN_DEBOUNCE = DebounceType.ms_62;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.Floating;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.Voice_Scenario;
        public const OKYResetSwitch PIN_RESET_ONOFF = OKYResetSwitch.ON;
        public const SinkCurrentType PIN_SINK_CURRENT = SinkCurrentType.mA1;
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.CMOS;

        /// <summary>
        /// Project being reset; it is set once in the constructor and used by both methods.
        /// </summary>
        protected QSpeechProject Project { get; }

        public NY3CBRule_Initialize(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
            Project.Chip.Initialization();

            // Direct cast: a project whose option is not an NY3Option throws InvalidCastException
            // here.
            NY3Option option = (NY3Option)Project.Option;

            option.OneWire.Value = OPTION_ONE_WIRE;
            option.ToggleOnOff.Value = OPTION_TOGGLE_ON_OFF;
            option.VDD.Value = OPTION_VDD;
            option.PWM.Value = OPTION_PWM;
            option.LVR.Value = OPTION_LVR;
            option.PowerOnPlay.Value = OPTION_POWER_ON_PLAY;
            option.PowerOnLoop.Value = OPTION_POWER_ON_LOOP;
            option.POPInterrupt.Value = OPTION_POP_INTERRUPT;
            option.AntiNoise.Value = OPTION_ANTI_NOISE_DEBOUNCE;
            option.InternalFeedback.Value = OPTION_INTERNAL_FEEDBACK;
            option.LVRVoltage.Value = OPTION_LVR_VOLTAGE;
            option.PWMAntiNoise.Value = OPTION_PWM_ANTINOISE;
            option.OneWire.Key.Value = OPTION_ONE_WIRE_KEY;

            // Pins are configured before the section and sentence tables are reset.
            InitializePinOption();

            Project.VoiceSection.Initialize();
            Project.MuteSection.Initialize();
            Project.Sentences.Initialize();
            // After the reset, only sentence page 1 is enabled, and the POP sentence of both pages
            // starts disabled.
            Project.Sentences[StepTableType.SentencePage1].Enabled = true;
            Project.Sentences.POPSentence.Enabled = false;
            Project.Sentences_Page2.POPSentence.Enabled = false;
            // Total ROM size is recomputed last, after every section and table has been reset.
            Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Writes the pin defaults. A3 starts as an output with the trigger function set. B1 and B2
        /// start as inputs. B1's reset switch is disabled but still given its default value. B2's
        /// trigger function and reset are left as they were.
        /// </summary>
        private void InitializePinOption()
        {
            // Indexing by key throws KeyNotFoundException if the project lacks any of the three
            // pins.
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(Project.Pins);

            pins[PinType.PinA3].IO.Value = PinIoModeType.OUTPUT;
            pins[PinType.PinA3].IO.Enabled = true;
            pins[PinType.PinA3].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PinA3].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PinA3].InputOption.TriggerMode.RI.Value = PIN_RI;
            pins[PinType.PinA3].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PinA3].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.PinA3].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pins[PinType.PinA3].InputOption.Reset.Value = PIN_RESET_ONOFF;
            pins[PinType.PinA3].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.PinA3].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;

            pins[PinType.PinB1].IO.Value = PinIoModeType.INPUT;
            pins[PinType.PinB1].IO.Enabled = true;
            pins[PinType.PinB1].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PinB1].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PinB1].InputOption.TriggerMode.RI.Value = PIN_RI;
            pins[PinType.PinB1].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PinB1].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.PinB1].InputOption.Reset.Enabled = false;
            pins[PinType.PinB1].InputOption.Reset.Value = PIN_RESET_ONOFF;
            pins[PinType.PinB1].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.PinB1].OutputOption.OutputType.Value = PinOutputType.PMOS;

            pins[PinType.PinB2].IO.Value = PinIoModeType.INPUT;
            pins[PinType.PinB2].IO.Enabled = true;
            pins[PinType.PinB2].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.PinB2].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.PinB2].InputOption.TriggerMode.RI.Value = PIN_RI;
            pins[PinType.PinB2].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.PinB2].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.PinB2].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.PinB2].OutputOption.OutputType.Value = PinOutputType.PMOS;
        }
    }
}
