/*
 * Resets a project to the NY2BA defaults. Project info and the chip are reinitialised first, and
 * the ROM size is looked up for the reset chip. The NY2 option switches, both tone envelopes and
 * patches, pins P0 to P2, the power-on and jump sentences, and the voice, mute and MIDI sections
 * are then set to fixed starting values. Every setting written gets both a Value and an Enabled
 * flag. The option and pin blocks run only when those objects are the NY2 types, so other types
 * keep their current values. The total ROM size is computed last, after all sections have been
 * reset.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using System;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Implements IRule directly rather than deriving from AbstractRule, so it keeps its own
    /// Project and takes no changed Value.
    /// </summary>
    class NY2BARule_Initialize : IRule
    {
        /// <summary>
        /// Set once by the constructor; Excuse reads and writes the project through it.
        /// </summary>
        protected QToneProject Project { get; }

        /// <summary>
        /// The defaults Excuse writes into the option and pin settings. Because they are
        /// compile-time constants, editing one changes what every later reset writes.
        /// </summary>
        public const SwitchType POWER_ON_PLAY = SwitchType.ON;
        public const SwitchType ALARM_SNOOZE = SwitchType.ON;
        public const SwitchType TOGGLEO_ON_OFF = SwitchType.ON;
        /// <summary>
        /// Written to the ToggleOnOff key together with Enabled false, so the key starts unset and
        /// locked.
        /// </summary>
        public const PinType TOGGLEO_ON_OFF_KEY = PinType.NONE;
        public const SwitchType EDGE_LOOP = SwitchType.ON;
        public const VoltageType VDD = VoltageType._2_4V;
        public const SwitchType POWER_ON_LOOP = SwitchType.ON;
        public const SwitchType VOICE_SELECT = SwitchType.ON;
        public const SwitchType LOOP_ON_OFF = SwitchType.ON;
        public const SwitchType LEVEL_SEQUENTIAL = SwitchType.ON;
        public const SwitchType NOISE_TRIGGER = SwitchType.ON;
        public const SwitchType INTERNAL_FEEDBACK = SwitchType.ON;
        public const PWMTypes PWM = PWMTypes._62_5KHz;
        public const OKYResetSwitch PIN_RESET = OKYResetSwitch.OFF;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.PULL_HIGH;
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.EDGE;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.Unhold;
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.Retrigger;
        public const DebounceType PIN_DEBOUNCE = DebounceType._15;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.PULL_HIGH;
        /// <summary>
        /// The output type given to P1 and P2. P0's output type is set to CMOS directly instead.
        /// </summary>
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.NMOS_OD;
        public const PinIoModeType PIN_IO = PinIoModeType.INPUT;
        public const ConnectType PIN_CONNECT_TYPE = ConnectType.APP;
        public const PinType INTERNAL_FEEDBACK_KEY = PinType.P2;
        public const PinType ALARM_SNOOZE_KEY = PinType.P2;
        public const PinType ALARM_SNOOZE_KEY_2ND = PinType.RST;
        public const PinType VOICE_SELECT_PLAY_KEY = PinType.P2;
        /// <summary>
        /// Unlike most switches here, LVR defaults to OFF, although it is still written as enabled.
        /// </summary>
        public const SwitchType LVR = SwitchType.OFF;

        public NY2BARule_Initialize(QToneProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            // Chip.Initialization must run before the ROM lookup. The lookup reads
            // Project.Chip.Value, and in the other order it would size the chip that was set
            // before the reset.
            Project.Info.Initialize();
            Project.Chip.Initialization();
            Project.Chip.RomSize = NY2BARule.ROMS.GetROMSize(Project.Chip.Value);


            // Options are written only when the option object is an NY2Option. For any other type,
            // the option defaults are left untouched.
            if (Project.Option is NY2Option optionConfigure)
            {
                // PowerOnLoop, LoopOnOff and the ToggleOnOff and InternalFeedback keys start
                // disabled; every other option set in this block starts enabled.
                optionConfigure.PowerOnPlay.Value = POWER_ON_PLAY;
                optionConfigure.PowerOnPlay.Enabled = true;
                optionConfigure.AlarmSnooze.Value = ALARM_SNOOZE;
                optionConfigure.AlarmSnooze.Enabled = true;
                optionConfigure.ToggleOnOff.Value = TOGGLEO_ON_OFF;
                optionConfigure.ToggleOnOff.Enabled = true;
                optionConfigure.EdgeLoop.Value = EDGE_LOOP;
                optionConfigure.EdgeLoop.Enabled = true;
                optionConfigure.VDD.Value = VDD;
                optionConfigure.VDD.Enabled = true;
                optionConfigure.PowerOnLoop.Value = POWER_ON_LOOP;
                optionConfigure.PowerOnLoop.Enabled = false;
                optionConfigure.VoiceSelect.Value = VOICE_SELECT;
                optionConfigure.VoiceSelect.Enabled = true;
                optionConfigure.ToggleOnOff.Key.Value = TOGGLEO_ON_OFF_KEY;
                optionConfigure.ToggleOnOff.Key.Enabled = false;
                optionConfigure.LoopOnOff.Value = LOOP_ON_OFF;
                optionConfigure.LoopOnOff.Enabled = false;
                optionConfigure.LevelSequential.Value = LEVEL_SEQUENTIAL;
                optionConfigure.LevelSequential.Enabled = true;
                optionConfigure.InternalFeedback.Value = INTERNAL_FEEDBACK;
                optionConfigure.InternalFeedback.Enabled = true;
                // The feedback key is written as PinType.NONE and disabled, matching the
                // ToggleOnOff key.
                optionConfigure.InternalFeedback.Key.Value = PinType.NONE;
                optionConfigure.InternalFeedback.Key.Enabled = false;
                optionConfigure.NoiseTrigger.Value = NOISE_TRIGGER;
                optionConfigure.NoiseTrigger.Enabled = true;
                optionConfigure.LVR.Value = LVR;
                optionConfigure.LVR.Enabled = true;
                optionConfigure.PWM.Value = PWM;
                optionConfigure.PWM.Enabled = true;
                // These two switches use SwitchType.ON directly rather than one of the constants
                // above.
                optionConfigure.Tone2EnvelopeAsTone1.Value = SwitchType.ON;
                optionConfigure.Tone2EnvelopeAsTone1.Enabled = true;
                optionConfigure.Tone2PatchAsTone1.Value = SwitchType.ON;
                optionConfigure.Tone2PatchAsTone1.Enabled = true;
            }

            // Both envelopes are reloaded from their defaults before the patches are set.
            Project.Tone1Envelope.LoadDefault();
            Project.Tone2Envelope.LoadDefault();

            // Each patch's setting is set to PERCUSSION before its Reset is called, so Reset runs
            // with that setting already in place.
            Project.Tone1Patch.PatchSetting.Value = PatchSettingType.PERCUSSION;
            Project.Tone1Patch.PatchSetting.Enabled = true;
            Project.Tone1Patch.Reset();
            Project.Tone2Patch.PatchSetting.Value = PatchSettingType.PERCUSSION;
            Project.Tone2Patch.PatchSetting.Enabled = true;
            Project.Tone2Patch.Reset();

            // The ContainsKey check guards the indexer. If P0 is missing or is not an NY2Pin, this
            // block is skipped.
            if (Project.Pins.ContainsKey(PinType.P0))
            {
                if (Project.Pins[PinType.P0] is NY2Pin pinConfigure)
                {
                    // P0 becomes the input pin. IO and all trigger, debounce, input type and
                    // trigger function options are enabled, the output type is fixed to CMOS but
                    // disabled, and Reset is OFF and disabled.
                    pinConfigure.IO.Value = PIN_IO;
                    pinConfigure.IO.Enabled = true;

                    pinConfigure.OutputOption.OutputType.Value = PinOutputType.CMOS;
                    pinConfigure.OutputOption.OutputType.Enabled = false;

                    pinConfigure.InputOption.TriggerMode.EL.Value = PIN_EL;
                    pinConfigure.InputOption.TriggerMode.EL.Enabled = true;

                    pinConfigure.InputOption.TriggerMode.UH.Value = PIN_UH;
                    pinConfigure.InputOption.TriggerMode.UH.Enabled = true;

                    pinConfigure.InputOption.TriggerMode.RI.Value = PIN_RI;
                    pinConfigure.InputOption.TriggerMode.RI.Enabled = true;

                    pinConfigure.InputOption.Debounce.Value = PIN_DEBOUNCE;
                    pinConfigure.InputOption.Debounce.Enabled = true;

                    pinConfigure.InputOption.InputType.Value = PIN_INPUT_TYPE;
                    pinConfigure.InputOption.InputType.Enabled = true;

                    pinConfigure.InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
                    pinConfigure.InputOption.TriggerFunction.Enabled = true;

                    pinConfigure.InputOption.Reset.Value = PIN_RESET;
                    pinConfigure.InputOption.Reset.Enabled = false;

                    // The range starts at -1 on the Main step table and is enabled only for P0.
                    // The POP and jump sentences below get the same -1 and Main pair.
                    pinConfigure.Range.Value = -1;
                    pinConfigure.Range.SentenceType.Value = StepTableType.Main;
                    pinConfigure.Range.Enabled = true;
                }
            }

            // P1 and P2 get identical output settings, and each is skipped on its own if absent or
            // not an NY2Pin.
            foreach (var key in new PinType[] { PinType.P1, PinType.P2 })
            {
                if (Project.Pins.ContainsKey(key))
                {
                    if (Project.Pins[key] is NY2Pin pinConfigure)
                    {
                        // IO is OUTPUT. The input options take the same values as P0 but are all
                        // disabled, so only IO and the NMOS_OD output type stay enabled. Connect
                        // type APP and the -1 range are written disabled.
                        pinConfigure.IO.Value = PinIoModeType.OUTPUT;
                        pinConfigure.IO.Enabled = true;

                        pinConfigure.InputOption.TriggerMode.EL.Value = PIN_EL;
                        pinConfigure.InputOption.TriggerMode.EL.Enabled = false;

                        pinConfigure.InputOption.TriggerMode.UH.Value = PIN_UH;
                        pinConfigure.InputOption.TriggerMode.UH.Enabled = false;

                        pinConfigure.InputOption.TriggerMode.RI.Value = PIN_RI;
                        pinConfigure.InputOption.TriggerMode.RI.Enabled = false;

                        pinConfigure.InputOption.Debounce.Value = PIN_DEBOUNCE;
                        pinConfigure.InputOption.Debounce.Enabled = false;

                        pinConfigure.InputOption.InputType.Value = PIN_INPUT_TYPE;
                        pinConfigure.InputOption.InputType.Enabled = false;

                        pinConfigure.OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
                        pinConfigure.OutputOption.OutputType.Enabled = true;

                        pinConfigure.OutputOption.ConnectType.Value = PIN_CONNECT_TYPE;
                        pinConfigure.OutputOption.ConnectType.Enabled = false;

                        pinConfigure.Range.Value = -1;
                        pinConfigure.Range.SentenceType.Value = StepTableType.Main;
                        pinConfigure.Range.Enabled = false;
                    }
                }
            }

            // Both the power-on and the jump sentence start at -1 on the Main table and disabled.
            Project.Sentences.POPSentence.Value = -1;
            Project.Sentences.POPSentence.SentenceType.Value = StepTableType.Main;
            Project.Sentences.POPSentence.Enabled = false;

            Project.Sentences.JumpSentence.Value = -1;
            Project.Sentences.JumpSentence.SentenceType.Value = StepTableType.Main;
            Project.Sentences.JumpSentence.Enabled = false;

            // The sections are reinitialised before the sentences.
            Project.VoiceSection.Initialize();
            Project.MuteSection.Initialize();
            Project.MidiSection.Initialize();

            // The Main table is enabled before Sentences.Initialize runs, so initialisation starts
            // with that table switched on.
            Project.Sentences[StepTableType.Main].Enabled = true;
            Project.Sentences.Initialize();

            // Runs last so the total reflects the freshly initialised sections and chip ROM size.
            Project.CaculateTotalRomSize();

        }

    }

}
