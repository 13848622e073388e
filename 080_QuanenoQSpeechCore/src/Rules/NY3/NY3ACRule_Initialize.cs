/*
 * Resets an NY3 project to its defaults: project info, chip body, option values, pin 0 settings,
 * the OKY1 sentence table, the voice and mute sections, and finally the total ROM size. The public
 * constants are the default values that InitializePinOption and Excuse write into pin 0 and the
 * options.
 */
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_Initialize : IRule {
        public const PinOutputType OUTPUT_TYPE    = PinOutputType.Buzzer;

        public const PinTriggerMode1 EL           = PinTriggerMode1.L_Positive;
        public const PinTriggerMode2 PIN_UH       = PinTriggerMode2.UH_High;
        public const PinTriggerMode3 PIN_RI       = PinTriggerMode3.RI_Level;

        public const DebounceType DEBOUNCE        = DebounceType.Scan_Once;

        public const PinInputType INPUT_TYPE      = PinInputType.Trigger_UH_16_CH2_16;

        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION
                                                  = PinTriggerFunciton.Multiple_Step;

        public const OKYResetSwitch RESET_ONOFF   = OKYResetSwitch.Effective;

        public const VoltageType OPTION_LVR_VOLTAGE
                                                  = VoltageType.V2_0;

        public const Decibel OPTION_PWM_ANTINOISE = Decibel.DB0;
                

        protected QSpeechProject Project { get; }

        public NY3ACRule_Initialize(QSpeechProject project) { 
            Project = project;
        }

        public void Excuse() {
            Project.Info.Initialize();
            // ICSeries is read, not reset, so the default chip body follows the series already
            // selected.
            Project.Chip.Value = ChipFactory.GetInitializeICbody(Project.Chip.ICSeries);

            // Option Initialize
            var option = (NY3Option)Project.Option;
            option.VDD.Value = VoltageType.V3_0;
            option.PlaySpeed.Value = PlaySpeed.F8000;
            option.PowerOnPlay.Value = SwitchType.On;
            option.PowerOnLoop.Value = SwitchType.On;
            option.LVRVoltage.Value = OPTION_LVR_VOLTAGE;
            option.PWMAntiNoise.Value = OPTION_PWM_ANTINOISE;


            // Pin defaults are applied only if the project has a pin 0; otherwise the pin is left
            // as it is.
            if(OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN0, out var pin0)) {
                InitializePinOption(pin0);
            }

            // The OKY1 table is enabled before sections and sentences are reset, and the mute
            // section is turned off.
            Project.Sentences[StepTableType.OKY1].Enabled = true;
            Project.VoiceSection.Initialize();

            Project.MuteSection.Enabled = false;
            Project.Sentences.Initialize();
            // Runs last so the total is computed after the sections and sentences have been reset.
            Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Writes the class's default constants into pin 0's trigger mode (EL, UH, RI), debounce,
        /// input type, trigger function, reset and output type. IO is left disabled in PIN_MODE_0.
        /// </summary>
        private void InitializePinOption(NY3Pin pin) {
            pin.IO.Enabled = false;
            pin.IO.Value = PinIoModeType.PIN_MODE_0;

            pin.InputOption.TriggerMode.EL.Value = EL;
            pin.InputOption.TriggerMode.UH.Value = PIN_UH;
            pin.InputOption.TriggerMode.RI.Value = PIN_RI;
            pin.InputOption.Debounce.Value = DEBOUNCE;
            pin.InputOption.InputType.Value = INPUT_TYPE;
            pin.InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
            pin.InputOption.Reset.Value = RESET_ONOFF;
            pin.OutputOption.OutputType.Value = OUTPUT_TYPE;
        }
    }
}
