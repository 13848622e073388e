/*
 * Resets an NY2 project to its defaults in a fixed order. It initializes the project info and
 * chip, then looks up the chip's ROM size from the NY2CA table. When the option object is an
 * NY2Option, it writes each option a value from the constants below plus an Enabled flag. It
 * resets both tone envelopes and patches and sets the sentence-table flags. It configures pin A as
 * an input, pin F and pins B–E as outputs, and clears the POP and jump sentences to -1. It
 * reinitializes the voice, mute and MIDI sections before the total ROM size is computed last.
 */
using System;
using System.Collections.Generic;

using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;


namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Holds only the project reference. The constants below supply most values that Excuse writes,
    /// and several of them feed a first and a second setting together: for example, VOICE_SELECT is
    /// written to both VoiceSelect and VoiceSelect_2nd.
    /// </summary>
    internal class NY2CARule_Initialize : IRule
    {
        /// <summary>
        /// These are C# const fields, so any other assembly that reads one compiles the value in.
        /// Changing a default here therefore takes effect elsewhere only after those callers are
        /// rebuilt.
        /// </summary>
        public const SwitchType POWER_ON_PLAY = SwitchType.On;
        public const SwitchType ALARM_SNOOZE = SwitchType.On;
        public const PinType ALARM_SNOOZE_KEY = PinType.B;
        public const SwitchType ALARM_LOOP = SwitchType.On;
        public const SwitchType MODE_SWITCH = SwitchType.On;
        public const PinType MODE_SWITCH_KEY = PinType.C;
        public const SwitchType POP_MODE_SWITCH = SwitchType.On;
        public const SwitchType TOGGLEO_ON_OFF = SwitchType.On;
        public const PinType TOGGLEO_ON_OFF_KEY_1ST = PinType.A;
        public const PinType TOGGLEO_ON_OFF_KEY_2ND = PinType.F;
        public const SwitchType EDGE_LOOP = SwitchType.On;
        public const VoltageType VDD = VoltageType._4_2_;
        public const SwitchType POWER_ON_LOOP = SwitchType.On;
        public const SwitchType VOICE_SELECT = SwitchType.On;
        public const SwitchType LOOP_ON_OFF = SwitchType.On;
        public const SwitchType LEVEL_SEQUENTIAL = SwitchType.On;
        public const SwitchType NOISE_TRIGGER = SwitchType.On;
        public const SwitchType INTERNAL_FEEDBACK = SwitchType.On;
        public const PinType INTERNAL_FEEDBACK_KEY_1ST = PinType.A;
        public const PinType INTERNAL_FEEDBACK_KEY_2ND = PinType.F;
        public const PinType INTERNAL_FEEDBACK_TRIGGER_KEY_1ST = PinType.C;
        public const PinType INTERNAL_FEEDBACK_TRIGGER_KEY_2ND = PinType.E;
        public const SwitchType LOOP_END = SwitchType.On;
        /// <summary>
        /// PWM, VDD and the PIN_* values are written to the chip options and to every pin that
        /// Excuse configures. Each pin receives the same value in InputOption and in
        /// InputOption_2nd.
        /// </summary>
        public const PWMTypes PWM = PWMTypes.PWM_BTL;
        public const OKYResetSwitch PIN_RESET = OKYResetSwitch.RESET_ENABLED;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.FIRST_FUNCTION;
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.EL_HIGH;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.UH_FALLINGEDGE;
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.RI_DISABLED;
        public const DebounceType PIN_DEBOUNCE = DebounceType.DEBOUNCE_ENABLED;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.NONE;
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.OTXP;
        public const PinIoModeType PIN_IO = PinIoModeType.Input;
        public const ConnectType PIN_CONNECT_TYPE = ConnectType.NONE;
        public const MatrixCombinationType MATRIX_COMBINATION = MatrixCombinationType.SINGLE_PIN;
        public const SwitchType MOTOR_RECOVER = SwitchType.On;

        /// <summary>
        /// MotorRecover1 is given B as its output pin and F as its input pin, and MotorRecover2 is
        /// given C and E. Excuse writes all four pins with Enabled set to false.
        /// </summary>
        public const PinType MOTOR_RECOVER_1_OUTPUT_PIN = PinType.B;
        public const PinType MOTOR_RECOVER_2_OUTPUT_PIN = PinType.C;
        public const PinType MOTOR_RECOVER_1_INPUT_PIN = PinType.F;
        public const PinType MOTOR_RECOVER_2_INPUT_PIN = PinType.E;
        public const RecoverSignalType MOTOR_RECOVER_SIGNAL = RecoverSignalType.HIGH;
        public const TimeType MOTOR_RECOVER_TIME = TimeType._10_Minutes;

        public const PinType VOICE_SELECT_RANGE_KEY_1ST = PinType.A;
        public const PinType VOICE_SELECT_RANGE_KEY_2ND = PinType.F;
        public const PinType VOICE_SELECT_PLAY_KEY_1ST = PinType.C;
        public const PinType VOICE_SELECT_PLAY_KEY_2ND = PinType.B;

        /// <summary>
        /// Unlike almost every other switch constant here, LVR defaults to Off. Excuse still sets
        /// the Enabled flag of the LVR option to true.
        /// </summary>
        public const SwitchType LVR = SwitchType.Off;

        /// <summary>
        /// Set only by the constructor and read by Excuse for every setting it writes.
        /// </summary>
        protected QToneProject Project
        { get; }

        /// <summary>
        /// The project is stored as given. Excuse dereferences it on its first line, so a null
        /// project surfaces there as a NullReferenceException.
        /// </summary>
        public NY2CARule_Initialize(QToneProject project)
        {
            this.Project = project;
        }

        /// <summary>
        /// The order matters. Chip.Initialization runs before the ROM size lookup, and sentence
        /// tables are initialized before their flags are set. Every section is initialized before
        /// the total ROM size is computed at the end.
        /// </summary>
        public void Excuse()
        {
            this.Project.Info.Initialize();

            this.Project.Chip.Initialization();
            // Chip.Value is read only after Initialization has run, so the ROM size is taken for
            // the chip value as it stands after initialization.
            this.Project.Chip.RomSize = NY2CARule.ROMS.GetROMSize(this.Project.Chip.Value);

            // Option
            if (this.Project.Option is NY2Option)
            {
                // The type test means an option object of any other type is left untouched. Only
                // an NY2Option gets these defaults.
                NY2Option qToneOpt = (NY2Option)this.Project.Option;

                // Each option is written as a value followed by its Enabled flag, and the two are
                // independent. For example, PowerOnLoop is given On but Enabled false, so the
                // value is stored while the flag stays off.
                qToneOpt.PowerOnPlay.Value = POWER_ON_PLAY;
                qToneOpt.PowerOnPlay.Enabled = true;
                qToneOpt.PowerOnLoop.Value = POWER_ON_LOOP;
                qToneOpt.PowerOnLoop.Enabled = false;
                qToneOpt.NoiseTrigger.Value = NOISE_TRIGGER;
                qToneOpt.NoiseTrigger.Enabled = true;
                qToneOpt.LVR.Value = LVR;
                qToneOpt.LVR.Enabled = true;
                qToneOpt.VDD.Value = VDD;
                qToneOpt.VDD.Enabled = true;
                qToneOpt.PWM.Value = PWM;
                qToneOpt.PWM.Enabled = true;
                qToneOpt.AlarmSnooze.Value = ALARM_SNOOZE;
                qToneOpt.AlarmSnooze.Enabled = true;
                // Key sub-settings take their pin from the constants, but their Enabled flag is
                // false even when the parent option's flag is true. Here AlarmSnooze is enabled
                // while its key B is not.
                qToneOpt.AlarmSnooze.Key.Value = ALARM_SNOOZE_KEY;
                qToneOpt.AlarmSnooze.Key.Enabled = false;
                qToneOpt.AlarmLoop.Value = ALARM_LOOP;
                qToneOpt.AlarmLoop.Enabled = false;
                qToneOpt.ModeSwitch.Value = MODE_SWITCH;
                qToneOpt.ModeSwitch.Enabled = true;
                qToneOpt.ModeSwitch.Key.Value = MODE_SWITCH_KEY;
                qToneOpt.ModeSwitch.Key.Enabled = false;
                qToneOpt.POPModeSwitch.Value = POP_MODE_SWITCH;
                qToneOpt.POPModeSwitch.Enabled = false;
                // After the combination type is set, every entry in the combination List has its
                // Value.Enabled set to true. The entries' own values are not changed.
                qToneOpt.MatrixCombination.Value = MATRIX_COMBINATION;
                qToneOpt.MatrixCombination.Enabled = true;
                foreach (var data in qToneOpt.MatrixCombination.List)
                {
                    data.Value.Enabled = true;
                }
                qToneOpt.VoiceSelect.Value = VOICE_SELECT;
                qToneOpt.VoiceSelect.Enabled = true;
                // The second voice-select setting reuses VOICE_SELECT, so both pages share one
                // default.
                qToneOpt.VoiceSelect_2nd.Value = VOICE_SELECT;
                qToneOpt.VoiceSelect_2nd.Enabled = true;
                qToneOpt.ToggleOnOff.Value = TOGGLEO_ON_OFF;
                qToneOpt.ToggleOnOff.Enabled = true;
                // ToggleOnOff_2nd gets the same On value but stays disabled. Its key defaults to
                // F, while the first toggle's key defaults to A.
                qToneOpt.ToggleOnOff_2nd.Value = TOGGLEO_ON_OFF;
                qToneOpt.ToggleOnOff_2nd.Enabled = false;
                qToneOpt.ToggleOnOff.Key.Value = TOGGLEO_ON_OFF_KEY_1ST;
                qToneOpt.ToggleOnOff.Key.Enabled = false;
                qToneOpt.ToggleOnOff_2nd.Key.Value = TOGGLEO_ON_OFF_KEY_2ND;
                qToneOpt.ToggleOnOff_2nd.Key.Enabled = false;
                qToneOpt.LevelSequential.Value = LEVEL_SEQUENTIAL;
                qToneOpt.LevelSequential.Enabled = true;
                qToneOpt.LevelSequential_2nd.Value = LEVEL_SEQUENTIAL;
                qToneOpt.LevelSequential_2nd.Enabled = true;
                // Loop on/off is written On but disabled on both pages. Edge loop is enabled only
                // on the first page, and loop end is disabled on both.
                qToneOpt.LoopOnOff.Value = LOOP_ON_OFF;
                qToneOpt.LoopOnOff.Enabled = false;
                qToneOpt.LoopOnOff_2nd.Value = LOOP_ON_OFF;
                qToneOpt.LoopOnOff_2nd.Enabled = false;
                qToneOpt.EdgeLoop.Value = EDGE_LOOP;
                qToneOpt.EdgeLoop.Enabled = true;
                qToneOpt.EdgeLoop_2nd.Value = EDGE_LOOP;
                qToneOpt.EdgeLoop_2nd.Enabled = false;
                qToneOpt.LoopEnd.Value = LOOP_END;
                qToneOpt.LoopEnd.Enabled = false;
                qToneOpt.LoopEnd_2nd.Value = LOOP_END;
                qToneOpt.LoopEnd_2nd.Enabled = false;
                qToneOpt.InternalFeedback.Value = INTERNAL_FEEDBACK;
                qToneOpt.InternalFeedback.Enabled = true;
                qToneOpt.InternalFeedback_2nd.Value = INTERNAL_FEEDBACK;
                qToneOpt.InternalFeedback_2nd.Enabled = true;
                qToneOpt.InternalFeedback.Key.Value = INTERNAL_FEEDBACK_KEY_1ST;
                qToneOpt.InternalFeedback.Key.Enabled = false;
                qToneOpt.InternalFeedback_2nd.Key.Value = INTERNAL_FEEDBACK_KEY_2ND;
                qToneOpt.InternalFeedback_2nd.Key.Enabled = false;
                // Both motor-recover switches are enabled. Their output pins, input pins, signal
                // and the shared recover time keep their values but are disabled.
                qToneOpt.MotorRecover1.Value = MOTOR_RECOVER;
                qToneOpt.MotorRecover1.Enabled = true;
                qToneOpt.MotorRecover2.Value = MOTOR_RECOVER;
                qToneOpt.MotorRecover2.Enabled = true;
                qToneOpt.MotorRecover1.OutputPin.Value = MOTOR_RECOVER_1_OUTPUT_PIN;
                qToneOpt.MotorRecover1.OutputPin.Enabled = false;
                qToneOpt.MotorRecover2.OutputPin.Value = MOTOR_RECOVER_2_OUTPUT_PIN;
                qToneOpt.MotorRecover2.OutputPin.Enabled = false;
                qToneOpt.MotorRecover1.InputPin.Value = MOTOR_RECOVER_1_INPUT_PIN;
                qToneOpt.MotorRecover1.InputPin.Enabled = false;
                qToneOpt.MotorRecover2.InputPin.Value = MOTOR_RECOVER_2_INPUT_PIN;
                qToneOpt.MotorRecover2.InputPin.Enabled = false;
                qToneOpt.MotorRecover1.Signal.Value = MOTOR_RECOVER_SIGNAL;
                qToneOpt.MotorRecover1.Signal.Enabled = false;
                qToneOpt.MotorRecover2.Signal.Value = MOTOR_RECOVER_SIGNAL;
                qToneOpt.MotorRecover2.Signal.Enabled = false;
                qToneOpt.MotorRecoverTime.Value = MOTOR_RECOVER_TIME;
                qToneOpt.MotorRecoverTime.Enabled = false;

                // These two settings use the literal SwitchType.On instead of a constant, so none
                // of the constants above controls them.
                qToneOpt.Tone2EnvelopeAsTone1.Value = SwitchType.On; 
                qToneOpt.Tone2EnvelopeAsTone1.Enabled = true;
                qToneOpt.Tone2PatchAsTone1.Value = SwitchType.On;
                qToneOpt.Tone2PatchAsTone1.Enabled = true;
            }

            // Tone1 Envelope
            this.Project.Tone1Envelope.LoadDefault();

            // Tone2 Envelope
            this.Project.Tone2Envelope.LoadDefault();

            // The length is assigned after both LoadDefault calls, so it overrides any envelope
            // length that LoadDefault may have written. Moving these lines above LoadDefault would
            // let LoadDefault overwrite them.
            this.Project.Tone1Envelope.EnvelopeLength.Value = EnvelopeLengthType._1;
            this.Project.Tone2Envelope.EnvelopeLength.Value = EnvelopeLengthType._1;

            // Tone1 Patch
            this.Project.Tone1Patch.PatchSetting.Value = PatchSettingType.Custom;
            // PatchSetting is set to Custom and enabled before Reset is called, so Reset runs with
            // the patch already in Custom mode. The same order is used for Tone2.
            this.Project.Tone1Patch.PatchSetting.Enabled = true;
            this.Project.Tone1Patch.Reset();

            // Tone2 Patch
            this.Project.Tone2Patch.PatchSetting.Value = PatchSettingType.Custom;
            this.Project.Tone2Patch.PatchSetting.Enabled = true;
            this.Project.Tone2Patch.Reset();

            // Sentence
            this.Project.Sentences.Initialize();
            // Both pages are initialized first, so the Enabled flags below are the ones left in
            // place. Of the four step tables, only OKY1 on the first page ends up enabled.
            this.Project.Sentences_Page2.Initialize();

            // Indexing by StepTableType assumes that Initialize leaves OKY1 and OKY2 entries in
            // both tables.
            this.Project.Sentences[StepTableType.OKY1].Enabled = true;
            this.Project.Sentences[StepTableType.OKY2].Enabled = false;
            this.Project.Sentences_Page2[StepTableType.OKY1].Enabled = false;
            this.Project.Sentences_Page2[StepTableType.OKY2].Enabled = false;

            // PinPort
            if (this.Project.Pins.ContainsKey(PinType.A))
            {
                // Pin A is configured only when the pin map has it and it is an NY2Pin. Otherwise
                // the whole block is skipped without error.
                if (this.Project.Pins[PinType.A] is NY2Pin)
                {
                    NY2Pin pin00 = (NY2Pin)this.Project.Pins[PinType.A];

                    // Pin A is the only input pin. Its trigger modes, debounce, input type and
                    // trigger function are enabled on both option sets, while its output type is
                    // written but disabled.
                    pin00.IO.Value = PinIoModeType.Input;
                    pin00.IO.Enabled = true;
                    pin00.OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
                    pin00.OutputOption.OutputType.Enabled = false;
                    pin00.InputOption.TriggerMode.EL.Value = PIN_EL;
                    pin00.InputOption.TriggerMode.EL.Enabled = true;
                    pin00.InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
                    pin00.InputOption_2nd.TriggerMode.EL.Enabled = true;
                    // UH and RI are written from enum literals rather than PIN_UH and PIN_RI.
                    // These currently hold the same values, but changing those constants does not
                    // reach these lines.
                    pin00.InputOption.TriggerMode.UH.Value = PinTriggerMode2.UH_FALLINGEDGE;
                    pin00.InputOption.TriggerMode.UH.Enabled = true;
                    pin00.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.UH_FALLINGEDGE;
                    pin00.InputOption_2nd.TriggerMode.UH.Enabled = true;
                    pin00.InputOption.TriggerMode.RI.Value = PinTriggerMode3.RI_DISABLED;
                    pin00.InputOption.TriggerMode.RI.Enabled = true;
                    pin00.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.RI_DISABLED;
                    pin00.InputOption_2nd.TriggerMode.RI.Enabled = true;
                    pin00.InputOption.Debounce.Value = PIN_DEBOUNCE;
                    pin00.InputOption.Debounce.Enabled = true;
                    pin00.InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
                    pin00.InputOption_2nd.Debounce.Enabled = true;
                    pin00.InputOption.InputType.Value = PIN_INPUT_TYPE;
                    pin00.InputOption.InputType.Enabled = true;
                    pin00.InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
                    pin00.InputOption.TriggerFunction.Enabled = true;
                    pin00.InputOption.Reset.Value = PIN_RESET;
                    pin00.InputOption.Reset.Enabled = false;
                    // Every range, matrix range, POP and jump sentence in this method is reset to
                    // -1 with a sentence type. On pin A, only the first-page Range keeps Enabled
                    // true.
                    pin00.Range.Value = -1;
                    pin00.Range.SentenceType.Value = StepTableType.OKY1;
                    pin00.Range.Enabled = true;
                    pin00.Range_2nd.Value = -1;
                    pin00.Range_2nd.SentenceType.Value = StepTableType.OKY1;
                    pin00.Range_2nd.Enabled = false;                    
                    // The container flag is cleared first, then each entry is reset individually.
                    pin00.MatrixRange.Enabled = false;
                    // VDD entries in the matrix range are skipped and keep their existing
                    // values.
                    foreach (var data in pin00.MatrixRange)
                    {
                        if (data.Key != PinType.VDD)
                        {
                            data.Value.Value = -1;
                            data.Value.SentenceType.Value = StepTableType.OKY1;
                            data.Value.Enabled = false;
                        }
                    }
                    // The second matrix range gets the same treatment as the first, again skipping
                    // the VDD key.
                    pin00.MatrixRange_2nd.Enabled = false;
                    foreach (var data in pin00.MatrixRange_2nd)
                    {
                        if (data.Key != PinType.VDD)
                        {
                            data.Value.Value = -1;
                            data.Value.SentenceType.Value = StepTableType.OKY1;
                            data.Value.Enabled = false;
                        }
                    }
                }
            }
            // Voice input & output
            if (this.Project.Pins.ContainsKey(PinType.F))
            {
                if (this.Project.Pins[PinType.F] is NY2Pin)
                {
                    // Pin F is set as an output. Its input settings are written with the shared
                    // defaults but disabled, while its output type and connect type are enabled.
                    NY2Pin pin05 = (NY2Pin)this.Project.Pins[PinType.F];

                    pin05.IO.Value = PinIoModeType.Output;
                    pin05.IO.Enabled = true;
                    pin05.InputOption.TriggerMode.EL.Value = PIN_EL;
                    pin05.InputOption.TriggerMode.EL.Enabled = false;
                    pin05.InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
                    pin05.InputOption_2nd.TriggerMode.EL.Enabled = false;
                    pin05.InputOption.TriggerMode.UH.Value = PinTriggerMode2.UH_FALLINGEDGE;
                    pin05.InputOption.TriggerMode.UH.Enabled = false;
                    pin05.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.UH_FALLINGEDGE;
                    pin05.InputOption_2nd.TriggerMode.UH.Enabled = false;
                    pin05.InputOption.TriggerMode.RI.Value = PinTriggerMode3.RI_DISABLED;
                    pin05.InputOption.TriggerMode.RI.Enabled = false;
                    pin05.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.RI_DISABLED;
                    pin05.InputOption_2nd.TriggerMode.RI.Enabled = false;
                    pin05.InputOption.Debounce.Value = PIN_DEBOUNCE;
                    pin05.InputOption.Debounce.Enabled = false;
                    pin05.InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
                    pin05.InputOption_2nd.Debounce.Enabled = false;
                    pin05.InputOption.InputType.Value = PIN_INPUT_TYPE;
                    pin05.InputOption.InputType.Enabled = false;
                    pin05.OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
                    pin05.OutputOption.OutputType.Enabled = true;
                    pin05.OutputOption.ConnectType.Value = PIN_CONNECT_TYPE;
                    pin05.OutputOption.ConnectType.Enabled = true;
                    pin05.InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
                    pin05.InputOption.TriggerFunction.Enabled = false;
                    pin05.InputOption.Reset.Value = PIN_RESET;
                    pin05.InputOption.Reset.Enabled = false;
                    pin05.Range.Value = -1;
                    // Pin F's ranges use OKY2 as their sentence type, unlike every other range in
                    // this method, but both are disabled.
                    pin05.Range.SentenceType.Value = StepTableType.OKY2;
                    pin05.Range.Enabled = false;
                    pin05.Range_2nd.Value = -1;
                    pin05.Range_2nd.SentenceType.Value = StepTableType.OKY2;
                    pin05.Range_2nd.Enabled = false;
                    pin05.MatrixRange.Enabled = false;
                    // As with pin A, entries keyed by VDD are left as they were, and every other
                    // entry is reset to -1 with OKY1 and disabled.
                    foreach (var data in pin05.MatrixRange)
                    {
                        if (data.Key != PinType.VDD)
                        {
                            data.Value.Value = -1;
                            data.Value.SentenceType.Value = StepTableType.OKY1;
                            data.Value.Enabled = false;
                        }
                    }
                    pin05.MatrixRange_2nd.Enabled = false;
                    foreach (var data in pin05.MatrixRange_2nd)
                    {
                        if (data.Key != PinType.VDD)
                        {
                            data.Value.Value = -1;
                            data.Value.SentenceType.Value = StepTableType.OKY1;
                            data.Value.Enabled = false;
                        }
                    }
                }
            }

            //  Matrix
            foreach (var pinType in new PinType[] { PinType.B,
                                                    PinType.C,
                                                    PinType.D,
                                                    PinType.E })
            {
                // Each of pins B, C, D and E is configured only if present and an NY2Pin, so a
                // missing pin is silently skipped.
                if (this.Project.Pins.ContainsKey(pinType))
                {
                    if (this.Project.Pins[pinType] is NY2Pin)
                    {
                        // The matrix pins receive the same output setup as pin F, with two
                        // differences: TriggerFunction and Reset are not written here, and the
                        // matrix range loops below have no VDD check.
                        NY2Pin pinMatrix = (NY2Pin)this.Project.Pins[pinType];

                        pinMatrix.IO.Value = PinIoModeType.Output;
                        pinMatrix.IO.Enabled = true;
                        pinMatrix.InputOption.TriggerMode.EL.Value = PIN_EL;
                        pinMatrix.InputOption.TriggerMode.EL.Enabled = false;
                        pinMatrix.InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
                        pinMatrix.InputOption_2nd.TriggerMode.EL.Enabled = false;
                        pinMatrix.InputOption.TriggerMode.UH.Value = PinTriggerMode2.UH_FALLINGEDGE;
                        pinMatrix.InputOption.TriggerMode.UH.Enabled = false;
                        pinMatrix.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.UH_FALLINGEDGE;
                        pinMatrix.InputOption_2nd.TriggerMode.UH.Enabled = false;
                        pinMatrix.InputOption.TriggerMode.RI.Value = PinTriggerMode3.RI_DISABLED;
                        pinMatrix.InputOption.TriggerMode.RI.Enabled = false;
                        pinMatrix.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.RI_DISABLED;
                        pinMatrix.InputOption_2nd.TriggerMode.RI.Enabled = false;
                        pinMatrix.InputOption.Debounce.Value = PIN_DEBOUNCE;
                        pinMatrix.InputOption.Debounce.Enabled = false;
                        pinMatrix.InputOption_2nd.Debounce.Value = PIN_DEBOUNCE;
                        pinMatrix.InputOption_2nd.Debounce.Enabled = false;
                        pinMatrix.InputOption.InputType.Value = PIN_INPUT_TYPE;
                        pinMatrix.InputOption.InputType.Enabled = false;                        
                        pinMatrix.OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
                        pinMatrix.OutputOption.OutputType.Enabled = true;
                        pinMatrix.OutputOption.ConnectType.Value = PIN_CONNECT_TYPE;
                        pinMatrix.OutputOption.ConnectType.Enabled = true;
                        pinMatrix.Range.Value = -1;
                        pinMatrix.Range.SentenceType.Value = StepTableType.OKY1;
                        pinMatrix.Range.Enabled = false;
                        pinMatrix.Range_2nd.Value = -1;
                        pinMatrix.Range_2nd.SentenceType.Value = StepTableType.OKY1;
                        pinMatrix.Range_2nd.Enabled = false;
                        pinMatrix.MatrixRange.Enabled = false;
                        // Unlike the pin A and pin F loops, every entry is reset here, including
                        // any keyed by VDD.
                        foreach (var data in pinMatrix.MatrixRange)
                        {
                            data.Value.Value = -1;
                            data.Value.SentenceType.Value = StepTableType.OKY1;
                            data.Value.Enabled = false;
                        }
                        pinMatrix.MatrixRange_2nd.Enabled = false;
                        foreach (var data in pinMatrix.MatrixRange_2nd)
                        {
                            data.Value.Value = -1;
                            data.Value.SentenceType.Value = StepTableType.OKY1;
                            data.Value.Enabled = false;
                        }
                    }
                }
            }

            // POP Sentence
            this.Project.Sentences.POPSentence.Value = -1;
            // The POP sentences on both pages end up at -1 with type OKY1 and disabled, matching
            // how the pin ranges were cleared.
            this.Project.Sentences.POPSentence.SentenceType.Value = StepTableType.OKY1;
            this.Project.Sentences.POPSentence.Enabled = false;

            this.Project.Sentences_Page2.POPSentence.Value = -1;
            this.Project.Sentences_Page2.POPSentence.SentenceType.Value = StepTableType.OKY1;
            this.Project.Sentences_Page2.POPSentence.Enabled = false;

            // Jump Sentence
            this.Project.Sentences.JumpSentence.Value = -1;
            // The jump sentences on both pages are cleared in the same way as the POP sentences.
            this.Project.Sentences.JumpSentence.SentenceType.Value = StepTableType.OKY1;
            this.Project.Sentences.JumpSentence.Enabled = false;

            this.Project.Sentences_Page2.JumpSentence.Value = -1;
            this.Project.Sentences_Page2.JumpSentence.SentenceType.Value = StepTableType.OKY1;
            // After this, the voice, mute and MIDI sections are reinitialized before the total ROM
            // size is computed, so the total is taken over the reinitialized sections.
            this.Project.Sentences_Page2.JumpSentence.Enabled = false;

            // Voice Section
            this.Project.VoiceSection.Initialize();

            // MuteSection
            this.Project.MuteSection.Initialize();

            // MIDISection
            this.Project.MidiSection.Initialize();

            // Total rom size
            this.Project.CaculateTotalRomSize();
        }
    }
}
