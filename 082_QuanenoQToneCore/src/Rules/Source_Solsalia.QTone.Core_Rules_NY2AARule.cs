/*
 * Rules that respond to NY2 project setting changes by re-running a fixed set of NY2AARule checks.
 * Other rules in the same group initialize a project, refresh ROM sizes, re-encode changed MIDI
 * and voice files, and validate a section path before it is set. Each class takes the QToneProject
 * in its constructor and does its work in Excuse. The switch rules cast Project.Option to
 * NY2Option and do nothing when it is not one. The encoding rules hold the lock on a section
 * collection, build a config per section, pass themselves to EncodeFactory and forward
 * EncodeFinally to a shared NY2AARule finishing routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Collection;

using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Audio.Encode.NY3;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Runs after the edge-loop switch changes. It applies option rules, the trigger-function rule
    /// on P0, and four per-pin rules on every NY2Pin.
    /// </summary>
    internal class NY2AARule_EdgeLoop_Changed : AbstractRule<SwitchType>
    {
        public NY2AARule_EdgeLoop_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            NY2Option option = (this.Project.Option as NY2Option);
            // ContainsKey guards the indexer against KeyNotFoundException. The as cast gives null
            // for a pin of another type, so a project without a usable P0 fails the check below
            // and no rule is applied.
            NY2Pin pin = (this.Project.Pins.ContainsKey(PinType.P0) ? (this.Project.Pins[PinType.P0] as NY2Pin) : null);
            if (option != null && pin != null)
            {
                // Option-level rules run before any pin rule, so whatever they change on option is
                // already in place when the pins are checked. Only P0 gets the trigger-function
                // rule.
                NY2AARule.OPTION_Toggle_Rule(this.Project, option);
                NY2AARule.OPTION_Toggle_Key_Rule(this.Project, option);
                NY2AARule.OPTION_LoopOnOff_Rule(option);
                NY2AARule.OPTION_AlarmSnooze_Rule(option);
                NY2AARule.PIN_TriggerFunciton_Rule(option, pin);

                // OfType<NY2Pin> skips null values and pins of other types. Every NY2Pin, P0
                // included, gets the four per-pin rules in this fixed order.
                foreach (var localPin in this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2AARule.PIN_PinIOMode_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_EL_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_UH_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_IR_Rule(option, localPin);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the edge-loop rule, this one needs no P0 pin and only requires an NY2Option. It
    /// leaves the EL trigger rule out of the per-pin loop.
    /// </summary>
    internal class NY2AARule_Toggle_Changed : AbstractRule<SwitchType>
    {
        public NY2AARule_Toggle_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            NY2Option option = (this.Project.Option as NY2Option);
            if (option != null)
            {
                NY2AARule.OPTION_Toggle_Key_Rule(this.Project, option);
                NY2AARule.OPTION_EdgeLoop_Rule(this.Project, option);
                NY2AARule.OPTION_AlarmSnooze_Rule(option);

                foreach (var localPin in this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2AARule.PIN_PinIOMode_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_UH_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_IR_Rule(option, localPin);
                }
            }
        }
    }

    /// <summary>
    /// Touches only P0: the voice-select rule on the option, then P0's EL trigger mode rule. Other
    /// pins are not revisited.
    /// </summary>
    internal class NY2AARule_LevelSequential_Changed : AbstractRule<SwitchType>
    {
        public NY2AARule_LevelSequential_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            NY2Option option = (this.Project.Option as NY2Option);
            NY2Pin pin = (this.Project.Pins.ContainsKey(PinType.P0) ? (this.Project.Pins[PinType.P0] as NY2Pin) : null);
            if (option != null && pin != null)
            {
                NY2AARule.OPTION_VoiceSelect_Rule(option);
                NY2AARule.PIN_TriggerMode_EL_Rule(option, pin);
            }
        }
    }

    /// <summary>
    /// Has the widest reach of the switch rules: the two sentence rules come first, then seven
    /// option rules, then every NY2Pin gets all four per-pin rules.
    /// </summary>
    internal class NY2AARule_AlarmSnooze_Changed : AbstractRule<SwitchType>
    {
        public NY2AARule_AlarmSnooze_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            NY2Option option = (this.Project.Option as NY2Option);
            if (option != null)
            {
                // The two sentence rules take the whole project as well as option, because they
                // work on sentence settings held by the project.
                NY2AARule.SENTENCE_JumpSentences_Rule(this.Project, option);
                NY2AARule.SENTENCE_POPSentences_Rule(this.Project, option);
                NY2AARule.OPTION_PowerOnPlay_Rule(option);
                NY2AARule.OPTION_VoiceSelect_Rule(option);
                NY2AARule.OPTION_Toggle_Rule(this.Project, option);
                NY2AARule.OPTION_EdgeLoop_Rule(this.Project, option);
                NY2AARule.OPTION_Toggle_Key_Rule(this.Project, option);

                foreach (var localPin in this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2AARule.PIN_PinIOMode_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_EL_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_UH_Rule(option, localPin);
                    NY2AARule.PIN_TriggerMode_IR_Rule(option, localPin);
                }
            }
        }
    }

    /// <summary>
    /// After a voice-select change, each NY2Pin gets its IO mode and its sentence range rechecked,
    /// in addition to the two option rules.
    /// </summary>
    internal class NY2AARule_VoiceSelect_Changed : AbstractRule<SwitchType>
    {
        public NY2AARule_VoiceSelect_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            NY2Option option = (this.Project.Option as NY2Option);
            if (option != null)
            {
                NY2AARule.OPTION_LevelSequential_Rule(option);
                NY2AARule.OPTION_AlarmSnooze_Rule(option);

                foreach (var localPin in this.Project.Pins.Select(localPin => localPin.Value).OfType<NY2Pin>())
                {
                    NY2AARule.PIN_PinIOMode_Rule(option, localPin);
                    NY2AARule.SENTENCE_SentenceRange_Rule(option, localPin);
                }
            }
        }
    }

    /// <summary>
    /// Re-encodes the project's MIDI sections in dual channel mode when the Tone2PatchAsTone1
    /// switch changes.
    /// </summary>
    internal class NY2AARule_Tone2PatchAsTone1_Changed : AbstractMidiEncodeRule<SwitchType>
    {
        public override void Excuse()
        {
            // Holding the lock on the Items collection keeps other code that locks the same object
            // from changing the list while the lazy query below is enumerated inside it.
            lock (this.Project.MidiSection.Items)
            {
                // Sections with an empty path, or a file no longer on disk, are skipped. Because
                // the query is lazy, the filter runs during the foreach, still under the lock.
                IEnumerable<NY2MidiSection> query = this.Project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value));

                foreach (var midiSection in query)
                {
                    EncodeMidiSectionConfig config = new EncodeMidiSectionConfig(this.Project, midiSection, ChannelModeType.Dual);
                    // The section's Ignore flag is captured, then cleared before encoding, and its
                    // negation is passed to EncodeMidFile. For example, a section that had Ignore
                    // true is encoded with false as the last argument and has Ignore false when
                    // the call starts.
                    bool ignore = config.MidiSection.Ignore;
                    config.MidiSection.Ignore = false;

                    // Passing this gives EncodeMidFile the rule object whose EncodeFinally
                    // override appears below.
                    EncodeFactory.EncodeMidFile(config, this, !ignore);
                }
            }
        }

        /// <summary>
        /// Forwards every argument unchanged to the shared NY2AARule MIDI finishing routine,
        /// together with the project. The patch-setting and reload rules forward in the same way,
        /// so a change to that routine affects all three.
        /// </summary>
        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<Quaneno.MIDIConverter.NY2.NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2AARule.Midi_Encode_Finally_Rule(this.Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }

        public NY2AARule_Tone2PatchAsTone1_Changed(QToneProject project)
            : base(project)
        { }
    }
    /// <summary>
    /// Same re-encode loop as the Tone2PatchAsTone1 rule, triggered by a PatchSettingType change
    /// instead of a switch.
    /// </summary>
    internal class NY2AARule_PatchSetting_Changed : AbstractMidiEncodeRule<PatchSettingType>
    {
        public NY2AARule_PatchSetting_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            lock (this.Project.MidiSection.Items)
            {
                IEnumerable<NY2MidiSection> query = this.Project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => !string.IsNullOrEmpty(section.Path.Value) && File.Exists(section.Path.Value));

                foreach (var midiSection in query)
                {
                    EncodeMidiSectionConfig config = new EncodeMidiSectionConfig(this.Project, midiSection, ChannelModeType.Dual);
                    bool ignore = config.MidiSection.Ignore;
                    config.MidiSection.Ignore = false;

                    EncodeFactory.EncodeMidFile(config, this, !ignore);
                }
            }
        }

        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<Quaneno.MIDIConverter.NY2.NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2AARule.Midi_Encode_Finally_Rule(this.Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }
    }

    /// <summary>
    /// Puts a project into its NY2 default state in this order: chip and ROM size, option switches,
    /// envelopes, patches, the P0 and P1 pins, the jump and POP sentences, and the section lists.
    /// It finishes with the total ROM size.
    /// </summary>
    internal class NY2AARule_Initialize : IRule
    {
        /// <summary>
        /// Default values that Excuse copies into the option and pin settings. Being const, they
        /// are compiled into any code that reads them, so changing a value requires that code to be
        /// rebuilt.
        /// </summary>
        public const SwitchType POWER_ON_PLAY = SwitchType.On;
        public const SwitchType ALARM_SNOOZE = SwitchType.On;
        public const SwitchType TOGGLEO_ON_OFF = SwitchType.On;
        public const PinType TOGGLEO_ON_OFF_KEY = PinType.P0;
        public const SwitchType EDGE_LOOP = SwitchType.On;
        public const VoltageType VDD = VoltageType.V4_8;
        public const SwitchType POWER_ON_LOOP = SwitchType.On;
        public const SwitchType VOICE_SELECT = SwitchType.On;
        public const SwitchType LOOP_ON_OFF = SwitchType.On;
        public const SwitchType LEVEL_SEQUENTIAL = SwitchType.On;
        public const SwitchType NOISE_TRIGGER = SwitchType.On;
        public const SwitchType INTERNAL_FEEDBACK = SwitchType.On;
        public const PWMTypes PWM = PWMTypes.PWM;
        public const OKYResetSwitch PIN_RESET = OKYResetSwitch.On;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.Normal;
        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.Edge;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.Unhold;
        public const PinTriggerMode3 PIN_RI = PinTriggerMode3.Retrigger;
        public const DebounceType PIN_DEBOUNCE = DebounceType.Short;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.PullHigh;
        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.CMOS;
        public const PinIoModeType PIN_IO = PinIoModeType.Input;
        public const ConnectType PIN_CONNECT_TYPE = ConnectType.None;
        public const PinType INTERNAL_FEEDBACK_KEY = PinType.P1;
        public const PinType ALARM_SNOOZE_KEY = PinType.P1;
        public const SwitchType LVR = SwitchType.Off;

        protected QToneProject Project { get; private set; }

        public NY2AARule_Initialize(QToneProject project)
        {
            this.Project = project;

        }

        public void Excuse()
        {
            this.Project.Info.Initialize();
            // The ROM size is looked up after Chip.Initialization, so it matches the chip value
            // that initialization leaves behind.
            this.Project.Chip.Initialization();
            this.Project.Chip.RomSize = NY2AARule.ROMS.GetROMSize(this.Project.Chip.Value);

            // If Option is not an NY2Option, the option defaults are skipped. Envelopes, patches,
            // pins, sentences and sections are still reset.
            NY2Option option = (this.Project.Option as NY2Option);

            if (option != null)
            {
                // Each setting gets a Value and an Enabled flag. Most are enabled, while
                // PowerOnLoop, LoopOnOff and the ToggleOnOff and InternalFeedback keys get a value
                // but stay disabled.
                option.PowerOnPlay.Value = POWER_ON_PLAY;
                option.PowerOnPlay.Enabled = true;
                option.AlarmSnooze.Value = ALARM_SNOOZE;
                option.AlarmSnooze.Enabled = true;
                option.ToggleOnOff.Value = TOGGLEO_ON_OFF;
                option.ToggleOnOff.Enabled = true;

                option.EdgeLoop.Value = EDGE_LOOP;
                option.EdgeLoop.Enabled = true;
                option.VDD.Value = VDD;
                option.VDD.Enabled = true;
                option.PowerOnLoop.Value = POWER_ON_LOOP;
                option.PowerOnLoop.Enabled = false;
                option.VoiceSelect.Value = VOICE_SELECT;
                option.VoiceSelect.Enabled = true;

                option.ToggleOnOff.Key.Value = TOGGLEO_ON_OFF_KEY;
                option.ToggleOnOff.Key.Enabled = false;
                option.LoopOnOff.Value = LOOP_ON_OFF;
                option.LoopOnOff.Enabled = false;
                option.LevelSequential.Value = LEVEL_SEQUENTIAL;
                option.LevelSequential.Enabled = true;

                option.InternalFeedback.Value = INTERNAL_FEEDBACK;
                option.InternalFeedback.Enabled = true;
                option.InternalFeedback.Key.Value = PinType.P0;
                option.InternalFeedback.Key.Enabled = false;

                option.NoiseTrigger.Value = NOISE_TRIGGER;
                option.NoiseTrigger.Enabled = true;

                option.LVR.Value = LVR;
                option.LVR.Enabled = true;
                
                option.PWM.Value = PWM;
                option.PWM.Enabled = true;

                // Both Tone2-as-Tone1 switches start on and enabled.
                option.Tone2EnvelopeAsTone1.Value = SwitchType.On;
                option.Tone2EnvelopeAsTone1.Enabled = true;
                option.Tone2PatchAsTone1.Value = SwitchType.On;
                option.Tone2PatchAsTone1.Enabled = true;
            }


            //預設包絡
            this.Project.Tone1Envelope.LoadDefault();

            this.Project.Tone2Envelope.LoadDefault();

            //預設聲道設定
            this.Project.Tone1Patch.PatchSetting.Value = PatchSettingType.Default;
            this.Project.Tone1Patch.PatchSetting.Enabled = true;
            // Reset runs only after the patch setting is set to Default and enabled; Tone2Patch
            // below follows the same sequence.
            this.Project.Tone1Patch.Reset();

            //預設聲道設定
            this.Project.Tone2Patch.PatchSetting.Value = PatchSettingType.Default;
            this.Project.Tone2Patch.PatchSetting.Enabled = true;
            this.Project.Tone2Patch.Reset();


            // P0 is set up as an input. Its IO, trigger modes, debounce, input type, trigger
            // function and range are enabled, while its output type and reset option get values
            // but stay disabled.
            if (this.Project.Pins.ContainsKey(PinType.P0))
            {
                NY2Pin pin = this.Project.Pins[PinType.P0] as NY2Pin;

                if (pin != null)
                {
                    pin.IO.Value = PIN_IO;
                    pin.IO.Enabled = true;

                    pin.OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
                    pin.OutputOption.OutputType.Enabled = false;

                    pin.InputOption.TriggerMode.EL.Value = PIN_EL;
                    pin.InputOption.TriggerMode.EL.Enabled =true;

                    pin.InputOption.TriggerMode.UH.Value = PIN_UH;
                    pin.InputOption.TriggerMode.UH.Enabled = true;

                    pin.InputOption.TriggerMode.RI.Value = PIN_RI;
                    pin.InputOption.TriggerMode.RI.Enabled = true;

                    pin.InputOption.Debounce.Value = PIN_DEBOUNCE;
                    pin.InputOption.Debounce.Enabled = true;

                    pin.InputOption.InputType.Value = PIN_INPUT_TYPE;
                    pin.InputOption.InputType.Enabled = true;

                    pin.InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
                    pin.InputOption.TriggerFunction.Enabled = true;

                    pin.InputOption.Reset.Value = PIN_RESET;
                    pin.InputOption.Reset.Enabled = false;

                    // A range of -1 in the Main step table is the starting value, the same pair
                    // used below for the POP and jump sentences.
                    pin.Range.Value = -1;
                    pin.Range.SentenceType.Value = StepTableType.Main;
                    pin.Range.Enabled = true;
                }
            }


            // P1 is the mirror case: an output pin with its output type enabled. Its trigger,
            // debounce, input type, connect type and range settings get values but stay disabled.
            if (this.Project.Pins.ContainsKey(PinType.P1))
            {
                NY2Pin pin = this.Project.Pins[PinType.P1] as NY2Pin;

                if (pin != null)
                {
                    pin.IO.Value = PinIoModeType.Output;
                    pin.IO.Enabled = true;

                    pin.InputOption.TriggerMode.EL.Value = PIN_EL;
                    pin.InputOption.TriggerMode.EL.Enabled = false;

                    pin.InputOption.TriggerMode.UH.Value = PIN_UH;
                    pin.InputOption.TriggerMode.UH.Enabled = false;

                    pin.InputOption.TriggerMode.RI.Value = PIN_RI;
                    pin.InputOption.TriggerMode.RI.Enabled = false;

                    pin.InputOption.Debounce.Value = PIN_DEBOUNCE;
                    pin.InputOption.Debounce.Enabled = false;

                    pin.InputOption.InputType.Value = PIN_INPUT_TYPE;
                    pin.InputOption.InputType.Enabled = false;

                    pin.OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;
                    pin.OutputOption.OutputType.Enabled = true;

                    pin.OutputOption.ConnectType.Value = PIN_CONNECT_TYPE;
                    pin.OutputOption.ConnectType.Enabled = false;

                    pin.Range.Value = -1;
                    pin.Range.SentenceType.Value = StepTableType.Main;
                    pin.Range.Enabled = false;
                }
            }

            // Both sentence pointers start at -1 in the Main table and are disabled.
            this.Project.Sentences.POPSentence.Value = -1;
            this.Project.Sentences.POPSentence.SentenceType.Value = StepTableType.Main;
            this.Project.Sentences.POPSentence.Enabled = false;

            this.Project.Sentences.JumpSentence.Value = -1;
            this.Project.Sentences.JumpSentence.SentenceType.Value = StepTableType.Main;
            this.Project.Sentences.JumpSentence.Enabled = false;

            // Sections are initialized before the sentence table, and the Main table is enabled
            // before Sentences.Initialize runs.
            this.Project.VoiceSection.Initialize();
            this.Project.MuteSection.Initialize();
            this.Project.MidiSection.Initialize();

            this.Project.Sentences[StepTableType.Main].Enabled = true;
            this.Project.Sentences.Initialize();

            // The total ROM size is computed last, after chip, sections and sentences have been
            // reset.
            this.Project.CaculateTotalRomSize();
        }
    }

    /// <summary>
    /// Runs when the IC body changes. It refreshes the chip ROM size, then the size of each section
    /// whose file exists, then the total.
    /// </summary>
    internal class NY2AARule_ICBody_Changed : AbstractRule<ICBody>
    {
        public NY2AARule_ICBody_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
           // The size is looked up from the rule's own Value, which is the ICBody being applied.
           this.Project.Chip.RomSize = NY2AARule.ROMS.GetROMSize(base.Value);

            // Only sections whose file exists are recalculated. File.Exists returns false for a
            // null or empty path, so those sections are not recalculated here.
            foreach (NY2VoiceSection voiceSection in this.Project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(item => File.Exists(item.Path.Value)))
            {
                this.Project.CalculateVoiceRomSize(voiceSection);
            }

            foreach (NY2MidiSection midiSection in this.Project.MidiSection.Items.OfType<NY2MidiSection>().Where(item => File.Exists(item.Path.Value)))
            {
                this.Project.CalculateVoiceRomSize(midiSection);
            }

            // The total is recomputed only after the chip size and each per-section size have been
            // refreshed.
            this.Project.CaculateTotalRomSize();
        }
    }

    internal class NY2AARule_ModifyRecommedIC : IRule
    {
        protected QToneProject Project { get; private set; }

        public NY2AARule_ModifyRecommedIC(QToneProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            // Hands the chip, its list of IC keys and the ROM-size lookup to
            // GlobalRule.ModifyRecommedIC. Only when that call returns false are the voice section
            // sizes and the total recalculated. All voice sections are passed whether or not their
            // file exists, and MIDI sections are not recalculated here.
            if (!GlobalRule.ModifyRecommedIC(this.Project.Chip, this.Project.Chip.List.Keys.ToList(), NY2AARule.ROMS.GetROMSize))
            {
                foreach (var voiceSection in this.Project.VoiceSection.Items)
                {
                    this.Project.CalculateVoiceRomSize(voiceSection);
                }

                this.Project.CaculateTotalRomSize();
            }
        }
    }

    /// <summary>
    /// Re-encodes each MIDI and voice section whose file's write time differs from the one stored
    /// on the section, then recomputes the total ROM size.
    /// </summary>
    internal class NY2AARule_ReloadSection : AbstractMidiEncodeRule<string>, IVoiceEncodeRule
    {
        public NY2AARule_ReloadSection(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            lock (this.Project.MidiSection.Items)
            {
                foreach (NY2MidiSection midiSection in this.Project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    // Virtual paths and missing files are skipped. A section is re-encoded only
                    // when the file's last write time differs from its stored LastWriteTime, so an
                    // unchanged file costs one timestamp read.
                    if (!midiSection.IsVirtualPath && File.Exists(midiSection.Path.Value))
                    {
                        DateTime lastWriteTime = File.GetLastWriteTime(midiSection.Path.Value);
                        if (midiSection.LastWriteTime != lastWriteTime)
                        {
                            EncodeMidiSectionConfig config = new EncodeMidiSectionConfig(this.Project, midiSection, ChannelModeType.Dual);
                            // Same capture-and-clear of Ignore as in the other encode rules, read
                            // here through config.Section.
                            bool ignore = config.Section.Ignore;
                            config.Section.Ignore = false;

                            EncodeFactory.EncodeMidFile(config, this, !ignore);
                        }
                    }
                }
            }

            // The MIDI lock is released before the voice lock is taken, so this method never holds
            // both collections at once.
            lock (this.Project.VoiceSection.Items)
            {
                foreach (NY2VoiceSection voiceSection in this.Project.VoiceSection.Items.OfType<NY2VoiceSection>())
                {
                    if (!voiceSection.IsVirtualPath && File.Exists(voiceSection.Path.Value))
                    {
                        DateTime lastWriteTime = File.GetLastWriteTime(voiceSection.Path.Value);

                        // Any difference triggers re-encoding, including a file timestamp older
                        // than the stored one.
                        if (voiceSection.LastWriteTime != lastWriteTime)
                        {
                            EncodeVoiceSectionConfig config = new EncodeVoiceSectionConfig(this.Project, voiceSection);
                            bool ignore = config.Section.Ignore;
                            config.Section.Ignore = false;

                            EncodeFactory.EncodeVoiceFile(config, this, !ignore);
                        }
                    }
                }
            }

            this.Project.CaculateTotalRomSize();
        }

        /// <summary>
        /// Finishing step for MIDI encodes, forwarded in the same way as in the other MIDI rules.
        /// </summary>
        public override void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<Quaneno.MIDIConverter.NY2.NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true)
        {
            NY2AARule.Midi_Encode_Finally_Rule(this.Project, section, evDataBuffer, otpDataBuffer, sourceData, midiTempo, playTime, alignmentAddressCount, outputSignalMessage, isChangePlayTempo);
        }

        /// <summary>
        /// Finishing step for voice encodes, required by IVoiceEncodeRule. It is forwarded, with
        /// the project, to the shared NY2AARule voice routine.
        /// </summary>
        public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
        {
            NY2AARule.Voice_Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed);
        }
    }

    #region NY2AARule_Before_SectionPath_Changed

    /// <summary>
    /// Checks a new MIDI path before it is assigned to a section.
    /// </summary>
    internal class NY2AARule_Before_MidiSectionPath_Changed : AbstractSectionRule<string>
    {
        public NY2AARule_Before_MidiSectionPath_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            // A path that does not exist passes without any check.
            if (File.Exists(base.Value))
            {
                // If another section already uses the same file, this throws with error E0020,
                // formatted with the path and this section's label. The check runs before the
                // format check.
                if (this.Project.MidiSection.IsDuplicatedFile(base.Value, base.Section))
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, base.Value, base.Section.Label));

                EncodeFactory.IsSupportMidiFile(base.Value);
            }
        }
    }

    /// <summary>
    /// Voice counterpart of the MIDI path check, using the voice section list and the voice file
    /// check.
    /// </summary>
    internal class NY2AARule_Before_VoiceSectionPath_Changed : AbstractSectionRule<string>
    {
        public NY2AARule_Before_VoiceSectionPath_Changed(QToneProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            if (File.Exists(base.Value))
            {
                if (this.Project.VoiceSection.IsDuplicatedFile(base.Value, base.Section))
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, base.Value, base.Section.Label));

                EncodeFactory.IsSupportVoiceFile(base.Value);
            }
        }
    }

    #endregion

}
