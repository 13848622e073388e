/*
 * Puts a project into its default NY3 state. It resets info and chip, writes fixed option defaults
 * and configures five key pins. It then reinitializes the voice, mute and both sentence tables and
 * finally recalculates total ROM size. The constants hold the default option and pin values, and
 * Excuse applies them in a fixed order, so ROM size is computed only after sections and sentences
 * have been reset. Project.Option and every pin must be NY3 types, or the casts throw
 * InvalidCastException.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
 

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_Initialize : IRule
    {
        #region OPTION_INITIALIZE

        /// <summary>
        /// Default option switch values that Excuse writes into the matching NY3Option fields.
        /// </summary>
        public const SwitchType OPTION_POP_TOOGLE_ON_OFF = SwitchType.OFF;
        public const SwitchType OPTION_LVR = SwitchType.ON;
        public const SwitchType OPTION_ANTI_NOISE_DEBOUNCE = SwitchType.OFF;
        public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.OFF;
        public const SwitchType OPTION_POP_INTERRUPT = SwitchType.OFF;
        public const SwitchType OPTION_PAUSE_RESUME = SwitchType.OFF;
        public const SwitchType OPTION_MODE_SWITCH = SwitchType.OFF;
        public const SwitchType OPTION_TABLE_RANDOM = SwitchType.OFF;
        public const KeyPriorityType OPTION_2KEY_PRIORITY = KeyPriorityType.PRIORITY0;
        public const InternalFeedbackType OPTION_INTERNAL_FEEDBACK = InternalFeedbackType.DISABLEB;
        #endregion
        #region PIN_INITIALIZE
        /// <summary>
        /// Default pin settings used by InitializePinOption. The same trigger-mode and debounce
        /// values go to both the first and the second input option sets of each pin.
        /// </summary>
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.DISABLE;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.DISABLE;
        public const PinTriggerMode3 PIN_IR = PinTriggerMode3.DISABLE;
        public const DebounceType PIN_DEBOUNCE = DebounceType.MANUAL;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.CMOSIP;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.PLAY_NO_BUSSY;
        public const OKYResetSwitch PIN_RESET_ONOFF = OKYResetSwitch.OFF;
        public const SinkCurrentType PIN_SINK_CURRENT = SinkCurrentType.LEVEL_4;
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.CMOS;
        #endregion
        /// <summary>
        /// Project being initialized; set once in the constructor and read by both Excuse and
        /// InitializePinOption.
        /// </summary>
        protected QSpeechProject Project { get; }


        public NY3WARule_Initialize(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            
            // Info and chip are reset before any option value is written.
            Project.Info.Initialize();
            Project.Chip.Initialization();
            // Direct cast: a non-NY3 option object throws InvalidCastException here, after info
            // and chip are reset but before any option is written.
            var option = (NY3Option) Project.Option;
            option.ToggleOnOff.Value = OPTION_POP_TOOGLE_ON_OFF;
            option.ModeSwitch.Value = OPTION_MODE_SWITCH;
            // VDD, PWM, play speed and encode type use literal defaults rather than the constants
            // above.
            option.VDD.Value = VoltageType._3_0_V;
            option.PWM.Value = PWMTypes.USE_CMOS;
            option.PlaySpeed.Value = PlaySpeed.F8000;
            option.AntiNoise.Value = OPTION_ANTI_NOISE_DEBOUNCE;
            option.InternalFeedback.Value = OPTION_INTERNAL_FEEDBACK;
            option.PowerOnPlay.Value = OPTION_POWER_ON_LOOP;
            option.KeyPriority.Value = OPTION_2KEY_PRIORITY;
            option.PauseResume.Value = OPTION_PAUSE_RESUME;
            option.TableRandom.Value = OPTION_TABLE_RANDOM;
            option.LVR.Value = OPTION_LVR;
            option.EncodeType.Value = AudioEncodeType.BIT5;
            // Pins are configured after the options and before the section and sentence tables are
            // reset.
            InitializePinOption();
            Project.VoiceSection.Initialize();
            Project.MuteSection.Initialize();
            Project.Sentences.Initialize();
            Project.Sentences_Page2.Initialize();
            // Of the steps, only STEP0 of the first sentence table is enabled explicitly here. The
            // POP sentence is disabled on both pages.
            Project.Sentences[StepTableType.STEP0].Enabled = true;
            Project.Sentences.POPSentence.Enabled = false;
            Project.Sentences_Page2.POPSentence.Enabled = false;
            // ROM size is recalculated last, once sections and sentence tables hold their reset
            // state.
            Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Configures KD0a as an output and KD0b, KD0c, KD0d and KD1a as inputs, all with the same
        /// trigger, debounce, input-type and output defaults. KD0a, KD0b and KD0c have IO enabled,
        /// while KD0d and KD1a have it disabled. Only KD0a and KD1a also get a trigger function and
        /// a reset setting.
        /// </summary>
        private void InitializePinOption()
        {
            // Builds a dictionary keyed by pin type, casting every pin to NY3Pin at once. Any
            // non-NY3 pin throws here, and any of the five pin types missing from Project.Pins
            // throws KeyNotFoundException below.
            var pins = Project.Pins.ToDictionary(pin => pin.Key, pin => (NY3Pin) pin.Value);
            // KD0a starts as the output pin, yet its input options are still filled, so they hold
            // defaults if its IO mode later becomes input.
            pins[PinType.KD0a].IO.Value = PinIoModeType.PIN_OUTPUT;
            pins[PinType.KD0a].IO.Enabled = true;
            pins[PinType.KD0a].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0a].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0a].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0a].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0a].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.KD0a].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pins[PinType.KD0a].InputOption.Reset.Value = PIN_RESET_ONOFF;
            pins[PinType.KD0a].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0a].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0a].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0a].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0a].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.KD0a].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
            // Both sentence ranges of KD0a are turned off, and only for this pin.
            pins[PinType.KD0a].Range.SentenceType.Enabled = false;
            pins[PinType.KD0a].Range_2nd.SentenceType.Enabled = false;

            // KD0b and KD0c start as enabled inputs without a trigger function or reset value set
            // here.
            pins[PinType.KD0b].IO.Value = PinIoModeType.PIN_INPUT;
            pins[PinType.KD0b].IO.Enabled = true;
            pins[PinType.KD0b].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0b].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0b].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0b].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0b].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.KD0b].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0b].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0b].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0b].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0b].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.KD0b].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;


            pins[PinType.KD0c].IO.Value = PinIoModeType.PIN_INPUT;
            pins[PinType.KD0c].IO.Enabled = true;
            pins[PinType.KD0c].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0c].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0c].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0c].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0c].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.KD0c].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0c].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0c].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0c].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0c].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.KD0c].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;


            pins[PinType.KD0d].IO.Value = PinIoModeType.PIN_INPUT;
            // KD0d starts with IO mode input but disabled, as does KD1a below.
            pins[PinType.KD0d].IO.Enabled = false;
            pins[PinType.KD0d].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0d].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0d].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0d].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0d].InputOption.InputType.Value = PIN_INPUT_TYPE;
            pins[PinType.KD0d].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD0d].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD0d].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD0d].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD0d].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.KD0d].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;

            pins[PinType.KD1a].IO.Value = PinIoModeType.PIN_INPUT;
            pins[PinType.KD1a].IO.Enabled = false;
            pins[PinType.KD1a].InputOption.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD1a].InputOption.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD1a].InputOption.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD1a].InputOption.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD1a].InputOption.InputType.Value = PIN_INPUT_TYPE;
            // KD1a, like KD0a, also receives the trigger function and reset defaults.
            pins[PinType.KD1a].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pins[PinType.KD1a].InputOption.Reset.Value = PIN_RESET_ONOFF;
            pins[PinType.KD1a].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
            pins[PinType.KD1a].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
            pins[PinType.KD1a].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
            pins[PinType.KD1a].InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
            pins[PinType.KD1a].OutputOption.SinkCurrent.Value = PIN_SINK_CURRENT;
            pins[PinType.KD1a].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
        }
    }
}
