/*
 * Decides which settings of an NY2 project may be edited and what they fall back to. Most rules
 * derive an Enabled flag from other settings and, when it is false, force Value to a fixed
 * fallback. Private Is_* predicates report which pin a feature occupies, and the SwitchType-based
 * ones all test for SwitchType.Off, so forcing a switch On frees its pins for the other rules. Key
 * rules rebuild pin pick lists from the chip's factory lists, and the encode rules store section
 * data under the project lock and refresh step output signals. Rules read values that others
 * write, so call order matters.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>
    /// Every member is static, so callers use the type directly and no instance state exists.
    /// </summary>
    class NY2CARule
    {
        /// <summary>
        /// Static and readonly, so one collection instance is created with the type and shared by
        /// every caller.
        /// </summary>
        public static readonly RomSizeCollection_NY2CA ROMS = new RomSizeCollection_NY2CA();

        #region ReloadMidiSection、ReloadVoiceSection

        /// <summary>
        /// Applies a finished MIDI encode to a section and carries its effects through the project.
        /// All of it runs inside project.Lock, so a thread taking the same lock never sees the new
        /// section data before the ROM sizes and step output signals are recomputed. The buffers
        /// are copied with ToArray before being handed over, so later changes to the lists do not
        /// alter those arrays. isChangePlayTempo lets a caller keep the current PlayTempo even when
        /// the new MidiTempo is valid.
        /// </summary>
        public static void Midi_Encode_Finally_Rule(
            QToneProject project,
            NY2MidiSection section,
            List<byte> evDataBuffer,
            List<byte> otpDataBuffer,
            short[] sourceData,
            int midiTempo,
            long playTime,
            int alignmentAddressCount,
            Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage,
            bool isChangePlayTempo = true)
        {
            lock (project.Lock)
            {
                section.ModifyEncodeData(
                evDataBuffer.ToArray(),
                otpDataBuffer.ToArray(),
                sourceData,
                midiTempo,
                playTime,
                alignmentAddressCount,
                outputSignalMessage);
                
                // The section is reloaded with the file's current last-write time.
                // File.GetLastWriteTime throws when Path.Value is null or malformed, and for a
                // missing file it returns a fixed placeholder time instead of throwing.
                section.Reload(File.GetLastWriteTime(section.Path.Value));

                // The single & still evaluates both sides, and both are plain bool comparisons, so
                // the result is the same as with &&. A MidiTempo of 0 or below leaves PlayTempo
                // untouched even when isChangePlayTempo is true.
                if (section.MidiTempo > 0 & isChangePlayTempo)
                {
                    section.PlayTempo.Value = GlobalRule.GetPlayTempo(project.Chip.ICSeries, section.MidiTempo);
                }

                // Both recalculations run while the lock is still held, so the size figures change
                // together with the section data.
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();

                // Null when the project's option is not an NY2Option. In that case the list
                // adjustment below, which needs the option flags, is skipped, but
                // ModifyOutputSignal still runs for each pin type.
                var options = project.Option as NY2Option;

                // Both sentence pages are scanned, because steps on either page can point at this
                // section and each of them needs its output signals refreshed.
                var sentenceCollection = new[] 
                {
                    project.Sentences,
                    project.Sentences_Page2
                };

                foreach (var sentenceSet in sentenceCollection)
                {
                    foreach (var item in sentenceSet.Items)
                    {
                        // Reference comparison with the updated section: only steps whose
                        // Section.Value is this exact object are touched.
                        foreach (var step in item.Value.Where(i => i.Section.Value == section))
                        {
                            // Walks the pin types already present in the step's OutputSignal. The
                            // direct cast to NY2Pin below throws InvalidCastException if the pin
                            // stored under such a key is of another type, and the key is read from
                            // project.Pins without a ContainsKey check.
                            foreach (var pinType in step.OutputSignal.Keys)
                            {
                                if (options != null)
                                {
                                    // The last argument is true only for the fixed
                                    // internal-feedback pins. With isSelectKey false,
                                    // Is_InternalFeedback_Key matches PinType.C while
                                    // InternalFeedback is Off, and Is_InternalFeedback_2nd_Key
                                    // matches PinType.E while InternalFeedback_2nd is Off,
                                    // whatever keys are selected. Example: InternalFeedback Off
                                    // with pinType C gives true, and pinType D gives false.
                                    GlobalRule.ModifyOutputSignalList(project.Chip.ICSeries, step, (NY2Pin)project.Pins[pinType], Is_InternalFeedback_Key(options, pinType, false) || Is_InternalFeedback_2nd_Key(options, pinType, false));
                                }

                                // Runs for every pin type of the step, including when options is
                                // null.
                                GlobalRule.ModifyOutputSignal(step, pinType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Voice counterpart of Midi_Encode_Finally_Rule. It follows the same locked sequence of
        /// storing the result, reloading, recomputing ROM sizes and refreshing step output signals,
        /// but it updates PlaySpeed from SampleRate instead of PlayTempo from MidiTempo.
        /// isChangePlaySpeed lets the caller keep the existing PlaySpeed.
        /// </summary>
        public static void Voice_Encode_Finally_Rule(
            QToneProject project,
            NY2VoiceSection section,
            Quaneno.Audio.Encode.NY3.NY3EncodingResult result,
            bool isChangePlaySpeed = true)
        {
            lock (project.Lock)
            {
                section.ModifyEncodeData(result);
                section.Reload(File.GetLastWriteTime(section.Path.Value));

                // A SampleRate of 0 or less keeps the previous PlaySpeed. With a positive rate and
                // the flag at its default of true, PlaySpeed is replaced by the value
                // GlobalRule.GetPlaySpeed derives for the chip's IC series.
                if (section.SampleRate > 0 & isChangePlaySpeed)
                {
                    section.PlaySpeed.Value = GlobalRule.GetPlaySpeed(project.Chip.ICSeries, section.SampleRate);
                }

                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize();

                var options = project.Option as NY2Option;

                var sentenceCollection = new[] 
                {
                    project.Sentences,
                    project.Sentences_Page2
                };

                foreach (var sentenceSet in sentenceCollection)
                {
                    foreach (var item in sentenceSet.Items)
                    {
                        // The null test matters when section itself is null: steps without a
                        // section are then excluded instead of matched.
                        foreach (var step in item.Value.Where(
                            i => i.Section.Value != null &&
                                i.Section.Value == section))
                        {
                            foreach (var pinType in step.OutputSignal.Keys)
                            {
                                if (options != null)
                                {
                                    GlobalRule.ModifyOutputSignalList(project.Chip.ICSeries, step, (NY2Pin)project.Pins[pinType], Is_InternalFeedback_Key(options, pinType, false) || Is_InternalFeedback_2nd_Key(options, pinType, false));
                                }

                                GlobalRule.ModifyOutputSignal(step, pinType);
                            }
                        }
                    }
                }
            }
        }

        #endregion ReloadMidiSection、ReloadVoiceSection

        #region VoiceSelect

        /// <summary>
        /// VoiceSelect can only be switched while LevelSequential is On and none of its pins is
        /// taken by mode switch, the second voice select, either motor-recover pin or a matrix
        /// role. Its pins are A and C, as Is_VoiceSelect_Key shows, and VoiceSelect_2nd applies the
        /// same test to F and B. OPTION_LevelSequential_Rule in turn requires VoiceSelect to be On,
        /// so once both rules have run at most one of the pair can be Off.
        /// </summary>
        public static void OPTION_VoiceSelect_Rule(QToneProject project, NY2Option option)
        {
            option.VoiceSelect.Enabled =
                option.LevelSequential.Value == SwitchType.On &&
                !Is_ModeSwitch_Key(option, PinType.A) &&
                !Is_ModeSwitch_Key(option, PinType.C) &&
                !Is_VoiceSelect_2nd_Key(option, PinType.A) &&
                !Is_VoiceSelect_2nd_Key(option, PinType.C) &&
                !Is_MotorRecover1_InputPin_Key(option, PinType.A) &&
                !Is_MotorRecover1_InputPin_Key(option, PinType.C) &&
                !Is_MotorRecover2_InputPin_Key(option, PinType.A) &&
                !Is_MotorRecover2_InputPin_Key(option, PinType.C) &&
                !Is_MotorRecover1_OutputPin_Key(option, PinType.A) &&
                !Is_MotorRecover1_OutputPin_Key(option, PinType.C) &&
                !Is_MotorRecover2_OutputPin_Key(option, PinType.A) &&
                !Is_MotorRecover2_OutputPin_Key(option, PinType.C) &&
                !Is_MatrixCombination(option, PinType.A) &&
                !Is_MatrixCombination(option, PinType.C);

            option.VoiceSelect_2nd.Enabled =
                option.LevelSequential_2nd.Value == SwitchType.On &&
                !Is_ModeSwitch_Key(option, PinType.F) &&
                !Is_ModeSwitch_Key(option, PinType.B) &&
                !Is_VoiceSelect_Key(option, PinType.F) &&
                !Is_VoiceSelect_Key(option, PinType.B) &&
                !Is_MotorRecover1_InputPin_Key(option, PinType.F) &&
                !Is_MotorRecover1_InputPin_Key(option, PinType.B) &&
                !Is_MotorRecover2_InputPin_Key(option, PinType.F) &&
                !Is_MotorRecover2_InputPin_Key(option, PinType.B) &&
                !Is_MotorRecover1_OutputPin_Key(option, PinType.F) &&
                !Is_MotorRecover1_OutputPin_Key(option, PinType.B) &&
                !Is_MotorRecover2_OutputPin_Key(option, PinType.F) &&
                !Is_MotorRecover2_OutputPin_Key(option, PinType.B) &&
                !Is_MatrixCombination(option, PinType.F) &&
                !Is_MatrixCombination(option, PinType.B)
                ;

            // Falling back to On is what releases pins A and C, because Is_VoiceSelect_Key only
            // reports them while the value is Off. Example: choosing MatrixCombination Mode1 makes
            // A a matrix pin, so VoiceSelect is disabled and reset to On here.
            if (!option.VoiceSelect.Enabled)
            {
                option.VoiceSelect.Value = SwitchType.On;
            }

            if (!option.VoiceSelect_2nd.Enabled)
            {
                option.VoiceSelect_2nd.Value = SwitchType.On;
            }
        }

        #endregion VoiceSelect

        #region LevelSequential

        /// <summary>
        /// Mirror of the voice-select rule: each LevelSequential switch is editable only while its
        /// VoiceSelect partner is On, and is forced back to On otherwise. Example: with VoiceSelect
        /// Off, LevelSequential becomes disabled and On, which keeps OPTION_VoiceSelect_Rule from
        /// disabling VoiceSelect on the next pass.
        /// </summary>
        public static void OPTION_LevelSequential_Rule(NY2Option option)
        {
            option.LevelSequential.Enabled =
                option.VoiceSelect.Value == SwitchType.On;

            option.LevelSequential_2nd.Enabled =
                option.VoiceSelect_2nd.Value == SwitchType.On;

            if (!option.LevelSequential.Enabled)
            {
                option.LevelSequential.Value = SwitchType.On;
            }

            if (!option.LevelSequential_2nd.Enabled)
            {
                option.LevelSequential_2nd.Value = SwitchType.On;
            }
        }

        #endregion LevelSequential

        #region PowerOnPlay

        /// <summary>
        /// PowerOnPlay and AlarmSnooze exclude each other. PowerOnPlay is editable only while
        /// AlarmSnooze is On, and OPTION_AlarmSnooze_Rule likewise requires PowerOnPlay to be On. A
        /// PowerOnPlay forced back to On also disables PowerOnLoop and POPModeSwitch in their
        /// rules.
        /// </summary>
        public static void OPTION_PowerOnPlay_Rule(NY2Option option)
        {
            option.PowerOnPlay.Enabled =
                option.AlarmSnooze.Value == SwitchType.On;

            if (!option.PowerOnPlay.Enabled)
            {
                option.PowerOnPlay.Value = SwitchType.On;
            }
        }

        #endregion PowerOnPlay

        #region PinIOMode

        /// <summary>
        /// A pin's direction is locked as soon as any feature occupies it: level sequential,
        /// toggle, edge loop, voice select, either motor-recover pin, mode switch, alarm snooze or
        /// any matrix role. A free pin keeps whatever IO value was chosen for it.
        /// </summary>
        public static void PIN_PinIOMode_Rule(NY2Option option, NY2Pin pin)
        {
            pin.IO.Enabled =

                !Is_LevelSequential_Key(option, pin.PinType) &&
                !Is_LevelSequential_2nd_Key(option, pin.PinType) &&
                !Is_ToggleOnOff_Key(option, pin.PinType) &&
                !Is_ToggleOnOff_2nd_Key(option, pin.PinType) &&
                !Is_EdgeLoop_Key(option, pin.PinType) &&
                !Is_EdgeLoop_2nd_Key(option, pin.PinType) &&
                !Is_VoiceSelect_Key(option, pin.PinType) &&
                !Is_VoiceSelect_2nd_Key(option, pin.PinType) &&
                !Is_MotorRecover1_OutputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_OutputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover1_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_InputPin_Key(option, pin.PinType) &&
                !Is_ModeSwitch_Key(option, pin.PinType) &&
                !Is_AlarmSnooze_Key(option, pin.PinType) &&
                !Is_MatrixCombination(option, pin.PinType);

            if (!pin.IO.Enabled)
            {
                // A locked pin is forced to Output only for the motor-recover output pins and the
                // IO3 (pin D) and IO4 (pin E) matrix roles; every other occupying feature makes it
                // an Input. Example: MatrixCombination Mode2 locks E as Output, while A, which has
                // a matrix role in every mode, becomes an Input.
                if (Is_MotorRecover1_OutputPin_Key(option, pin.PinType) ||
                    Is_MotorRecover2_OutputPin_Key(option, pin.PinType) ||
                    Is_MatrixCombination_IO3(option, pin.PinType) ||
                    Is_MatrixCombination_IO4(option, pin.PinType))
                {
                    pin.IO.Value = PinIoModeType.Output;
                }
                else
                {
                    pin.IO.Value = PinIoModeType.Input;
                }
            }
        }

        #endregion PinIOMode

        #region EdgeLoop

        /// <summary>
        /// Sets the Enabled state of EdgeLoop from pin A and of EdgeLoop_2nd from pin F. Either
        /// block is skipped when its pin is absent or not an NY2Pin, and that switch then keeps its
        /// previous Enabled and Value. Each block builds its candidate key list almost as
        /// OPTION_Toggle_Rule does, because edge loop and toggle share one key selector
        /// (Is_EdgeLoop_Key reads ToggleOnOff.Key). The only difference is that the toggle rule's
        /// first list also drops IO2 pins.
        /// </summary>
        public static void OPTION_EdgeLoop_Rule(QToneProject project, NY2Option option)
        {
            NY2Pin edgeLoopPin;

            edgeLoopPin = project.Pins.ContainsKey(PinType.A) ?
                project.Pins[PinType.A] as NY2Pin : null;

            if (edgeLoopPin != null)
            {
                var items = OptionFactory.GetList<PinType>(
                        project.Chip.ICSeries,
                        ItemType.ToggleKey);

                var list = new List<PinType>(items);

                // With a matrix mode active, every candidate that exists in the project but has no
                // matrix role is dropped, leaving only matrix pins. Candidates missing from
                // project.Pins are never filtered in this method, so they always count toward
                // list.Count.
                if (option.MatrixCombination.Value != MatrixCombinationType.Off)
                {
                    foreach (var item in items
                        .Where(item => project.Pins.ContainsKey(item))
                        .Where(item => !Is_MatrixCombination(option, item)))
                    {
                        list.Remove(item);
                    }
                }

                // Drops candidates that are outputs or already used elsewhere. This block tests
                // the second group's toggle and edge-loop keys, so a pin held by the second key
                // cannot serve the first group; the F block below does the reverse. Pins held by
                // this group's own toggle key are not removed, so the key currently in use does
                // not rule itself out.
                foreach (var item in items.Where(item => project.Pins.ContainsKey(item)))
                {
                    var pin = project.Pins[item] as NY2Pin;

                    if ((pin != null && pin.IO.Value == PinIoModeType.Output) ||
                        Is_AlarmSnooze_Key(option, item) ||
                        Is_ModeSwitch_Key(option, item) ||
                        Is_ToggleOnOff_2nd_Key(option, item) ||
                        Is_EdgeLoop_2nd_Key(option, item) ||
                        Is_MotorRecover1_InputPin_Key(option, item) ||
                        Is_MotorRecover2_InputPin_Key(option, item) ||
                        Is_MotorRecover1_OutputPin_Key(option, item) ||
                        Is_MotorRecover2_OutputPin_Key(option, item) ||
                        Is_MatrixCombination_IO3(option, item) ||
                        Is_MatrixCombination_IO4(option, item))
                    {
                        list.Remove(item);
                    }
                }

                // Example: ToggleOnOff On, pin A's trigger function BigLoop and at least one free
                // candidate make EdgeLoop editable. Setting A's trigger function to anything else
                // disables EdgeLoop and resets it to On. PIN_TriggerFunciton_Rule only lets the
                // trigger function change while EdgeLoop is On, so EdgeLoop Off and a non-BigLoop
                // trigger function on A never hold together.
                option.EdgeLoop.Enabled =
                    option.ToggleOnOff.Value == SwitchType.On &&
                    edgeLoopPin.InputOption.TriggerFunction.Value == PinTriggerFunciton.BigLoop &&
                    list.Count != 0;

                if (!option.EdgeLoop.Enabled)
                {
                    option.EdgeLoop.Value = SwitchType.On;
                }
            }

            // Second block, with the same logic for pin F and the ToggleKey_2nd candidates. Here
            // the first group's toggle and edge-loop keys are excluded, and the condition reads
            // ToggleOnOff_2nd and F's trigger function.
            edgeLoopPin = project.Pins.ContainsKey(PinType.F) ?
                project.Pins[PinType.F] as NY2Pin : null;

            if (edgeLoopPin != null)
            {
                var items = OptionFactory.GetList<PinType>(
                        project.Chip.ICSeries,
                        ItemType.ToggleKey_2nd);

                var list = new List<PinType>(items);

                if (option.MatrixCombination.Value != MatrixCombinationType.Off)
                {
                    foreach (var item in items
                        .Where(item => project.Pins.ContainsKey(item))
                        .Where(item => !Is_MatrixCombination(option, item)))
                    {
                        list.Remove(item);
                    }
                }

                foreach (var item in items.Where(item => project.Pins.ContainsKey(item)))
                {
                    var pin = project.Pins[item] as NY2Pin;

                    if ((pin != null && pin.IO.Value == PinIoModeType.Output) ||
                        Is_AlarmSnooze_Key(option, item) ||
                        Is_ModeSwitch_Key(option, item) ||
                        Is_ToggleOnOff_Key(option, item) ||
                        Is_EdgeLoop_Key(option, item) ||
                        Is_MotorRecover1_InputPin_Key(option, item) ||
                        Is_MotorRecover2_InputPin_Key(option, item) ||
                        Is_MotorRecover1_OutputPin_Key(option, item) ||
                        Is_MotorRecover2_OutputPin_Key(option, item) ||
                        Is_MatrixCombination_IO3(option, item) ||
                        Is_MatrixCombination_IO4(option, item))
                    {
                        list.Remove(item);
                    }
                }

                option.EdgeLoop_2nd.Enabled =
                    option.ToggleOnOff_2nd.Value == SwitchType.On &&
                    edgeLoopPin.InputOption.TriggerFunction.Value == PinTriggerFunciton.BigLoop &&
                    list.Count != 0;

                if (!option.EdgeLoop_2nd.Enabled)
                {
                    option.EdgeLoop_2nd.Value = SwitchType.On;
                }
            }
        }

        #endregion EdgeLoop

        #region Toggle

        /// <summary>
        /// Enables ToggleOnOff and ToggleOnOff_2nd from the same candidate filtering the key rules
        /// use. ToggleOnOff requires EdgeLoop to be On and OPTION_EdgeLoop_Rule requires
        /// ToggleOnOff to be On, so the two are never both Off. The second group pairs
        /// ToggleOnOff_2nd with EdgeLoop_2nd the same way.
        /// </summary>
        public static void OPTION_Toggle_Rule(QToneProject project, NY2Option option)
        {
            var items = OptionFactory.GetList<PinType>(
                project.Chip.ICSeries,
                ItemType.ToggleKey);

            var list = new List<PinType>(items);

            if (option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                foreach (var item in items
                    .Where(item => project.Pins.ContainsKey(item))
                    .Where(item => !Is_MatrixCombination(option, item)))
                {
                    list.Remove(item);
                }
            }

            foreach (var item in items.Where(item => project.Pins.ContainsKey(item)))
            {
                var pin = project.Pins[item] as NY2Pin;

                // This first-group filter also drops IO2 pins, which affects only pin C in Mode9
                // and Mode10. The edge-loop filters and this method's second-group filter don't
                // test IO2.
                if ((pin != null && pin.IO.Value == PinIoModeType.Output) ||
                     Is_AlarmSnooze_Key(option, item) ||
                     Is_ModeSwitch_Key(option, item) ||
                     Is_ToggleOnOff_2nd_Key(option, item) ||
                     Is_EdgeLoop_2nd_Key(option, item) ||
                     Is_MotorRecover1_InputPin_Key(option, item) ||
                     Is_MotorRecover2_InputPin_Key(option, item) ||
                     Is_MotorRecover1_OutputPin_Key(option, item) ||
                     Is_MotorRecover2_OutputPin_Key(option, item) ||
                     Is_MatrixCombination_IO3(option, item) ||
                     Is_MatrixCombination_IO4(option, item) ||
                     Is_MatrixCombination_IO2(option, item))
                {
                    list.Remove(item);
                }
            }

            // An empty candidate list disables the switch even when EdgeLoop is On. Example: if
            // the factory list holds only A and B, A is an Output and B is the AlarmSnooze key,
            // both are removed, so ToggleOnOff is forced to On below.
            option.ToggleOnOff.Enabled =
                option.EdgeLoop.Value == SwitchType.On &&
                list.Count != 0;

            items = OptionFactory.GetList<PinType>(
                project.Chip.ICSeries,
                ItemType.ToggleKey_2nd);

            list = new List<PinType>(items);

            if (option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                foreach (var item in items
                    .Where(item => project.Pins.ContainsKey(item))
                    .Where(item => !Is_MatrixCombination(option, item)))
                {
                    list.Remove(item);
                }
            }

            foreach (var item in items.Where(item => project.Pins.ContainsKey(item)))
            {
                var pin = project.Pins[item] as NY2Pin;

                if ((pin != null && pin.IO.Value == PinIoModeType.Output) ||
                    Is_AlarmSnooze_Key(option, item) ||
                    Is_ModeSwitch_Key(option, item) ||
                    Is_ToggleOnOff_Key(option, item) ||
                    Is_EdgeLoop_Key(option, item) ||
                    Is_MotorRecover1_InputPin_Key(option, item) ||
                    Is_MotorRecover2_InputPin_Key(option, item) ||
                    Is_MotorRecover1_OutputPin_Key(option, item) ||
                    Is_MotorRecover2_OutputPin_Key(option, item) ||
                    Is_MatrixCombination_IO3(option, item) ||
                    Is_MatrixCombination_IO4(option, item))
                {
                    list.Remove(item);
                }
            }

            option.ToggleOnOff_2nd.Enabled =
                option.EdgeLoop_2nd.Value == SwitchType.On &&
                list.Count != 0;

            // The fallbacks run only after both Enabled flags are computed. The second group's
            // filter therefore still sees the first group's unchanged ToggleOnOff value through
            // Is_ToggleOnOff_Key.
            if (!option.ToggleOnOff.Enabled)
            {
                option.ToggleOnOff.Value = SwitchType.On;
            }

            if (!option.ToggleOnOff_2nd.Enabled)
            {
                option.ToggleOnOff_2nd.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Runs the first-group key rule before the second. Each one reads the other's selected key
        /// through the exclusion predicates, so the first group's new key is already in place when
        /// the second list is filtered.
        /// </summary>
        public static void OPTION_Toggle_Key_Rule(QToneProject project, NY2Option option)
        {
            OPTION_Toggle_Key_1st_Rule(project, option);
            OPTION_Toggle_Key_2nd_Rule(project, option);
        }

        /// <summary>
        /// Rebuilds the first toggle key's pick list, keeps its selection valid, refreshes entry
        /// labels and decides whether the key can be edited. The steps run in a fixed order: filter
        /// the candidates, sync the dictionary, sort, repair the selection, relabel, and lock the
        /// key to A when it is disabled.
        /// </summary>
        public static void OPTION_Toggle_Key_1st_Rule(QToneProject project, NY2Option option)
        {
            // Marks the pins whose label gets the "->VDD" suffix below: A and F whenever a matrix
            // mode is active, B in the IO1 modes (Mode5, Mode6, Mode9, Mode10) and C in the IO2
            // modes (Mode9, Mode10). No other pin is ever suffixed.
            var normalPullUpList = new Dictionary<PinType, bool>()
            {
                {PinType.A, Is_MatrixCombination_OKY(option, PinType.A)},
                {PinType.F, Is_MatrixCombination_OKY(option, PinType.F)},
                {PinType.B, Is_MatrixCombination_IO1(option, PinType.B)},
                {PinType.C, Is_MatrixCombination_IO2(option, PinType.C)}
            };

            // Taken before the list changes: whether the current key was already one of the
            // offered entries. It decides the change notification after the rebuild.
            bool isInList = option.ToggleOnOff.Key.List.ContainsKey(option.ToggleOnOff.Key.Value);

            var items =
                OptionFactory.GetList<PinType>(
                        project.Chip.ICSeries,
                        ItemType.ToggleKey);

            var list = items.ToList();

            if (option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                foreach (var item in items
                    .Where(item => project.Pins.ContainsKey(item))
                    .Where(item => !Is_MatrixCombination(option, item)))
                {
                    list.Remove(item);
                }
            }

            // Besides pins used elsewhere, Is_LoopEnd removes every pin other than A while LoopEnd
            // is Off, so A is then the only possible first toggle key.
            foreach (var item in items.Where(item => project.Pins.ContainsKey(item)))
            {
                var pin = project.Pins[item] as NY2Pin;

                if ((pin != null && pin.IO.Value == PinIoModeType.Output) ||
                     Is_AlarmSnooze_Key(option, item) ||
                     Is_ModeSwitch_Key(option, item) ||
                     Is_ToggleOnOff_2nd_Key(option, item) ||
                     Is_EdgeLoop_2nd_Key(option, item) ||
                     Is_MotorRecover1_InputPin_Key(option, item) ||
                     Is_MotorRecover2_InputPin_Key(option, item) ||
                     Is_MotorRecover1_OutputPin_Key(option, item) ||
                     Is_MotorRecover2_OutputPin_Key(option, item) ||
                     Is_MatrixCombination_IO2(option, item) ||
                     Is_MatrixCombination_IO3(option, item) ||
                     Is_MatrixCombination_IO4(option, item) ||
                     Is_LoopEnd(option, item))
                {
                    list.Remove(item);
                }
            }

            // Entry count before the sync, used below to detect the list going from empty to
            // populated.
            int count = option.ToggleOnOff.Key.List.Count;

            // Makes the dictionary match the filtered candidates: missing candidates get a new
            // BaseOption, and entries that are no longer candidates are removed. Only pins from
            // the factory list are visited, so an entry for any other pin would stay untouched.
            foreach (var item in items)
            {
                if (list.Contains(item) && !option.ToggleOnOff.Key.List.ContainsKey(item))
                {
                    option.ToggleOnOff.Key.List[item] =
                        new BaseOption<PinType>(item, true, project.Chip.ICSeries);
                }

                if (!list.Contains(item) &&
                    option.ToggleOnOff.Key.List.ContainsKey(item))
                {
                    option.ToggleOnOff.Key.List.Remove(item);
                }
            }

            // Called after the add and remove pass, so it works on the final set of entries, with
            // the factory list for this item type as the reference order.
            option.ToggleOnOff.Key.List.IoPinSort(
                OptionFactory.GetList<PinType>(
                    project.Chip.ICSeries,
                    ItemType.ToggleKey));

            // A key that is no longer a candidate is replaced by the first remaining one. If the
            // key is still valid, its Value has not changed, so a "Value" PropertyChanged is
            // raised by hand in two cases: the list was empty before and is now populated, or the
            // key was missing from it before this pass. With an empty list the key is left as it
            // is and handled by the Enabled check at the end.
            if (list.Count != 0)
            {
                if (!list.Contains(option.ToggleOnOff.Key.Value))
                {
                    option.ToggleOnOff.Key.Value = list[0];
                }
                else
                {
                    if ((count == 0 && option.ToggleOnOff.Key.List.Count != 0) || !isInList)
                    {
                        option.ToggleOnOff.Key.OnPropertyChanged("Value");
                    }
                }
            }

            // Labels are rebuilt from the OptionFactory text plus the optional suffix, and only
            // changed labels are written. ReLoadValue is called only when the relabelled entry is
            // the selected key. Example: switching MatrixCombination from Off to Mode1 gives A's
            // entry its text plus "->VDD".
            foreach (var item in option.ToggleOnOff.Key.List)
            {
                string itemText = OptionFactory.GetOptionText<PinType>(
                    project.Chip.ICSeries, item.Key);

                if (normalPullUpList.ContainsKey(item.Key) && normalPullUpList[item.Key])
                {
                    itemText = itemText + "->VDD";
                }

                if (itemText != item.Value.Text)
                {
                    item.Value.Text = itemText;

                    if (option.ToggleOnOff.Key.Value == item.Key)
                    {
                        option.ToggleOnOff.Key.ReLoadValue();
                    }
                }
            }

            // The key is editable when either toggle or edge loop is Off, since both use it, and a
            // candidate exists. A disabled key falls back to PinType.A, which also meets the
            // first-key test in OPTION_LoopEnd_Rule.
            option.ToggleOnOff.Key.Enabled =
                (option.ToggleOnOff.Value == SwitchType.Off || option.EdgeLoop.Value == SwitchType.Off)
                && list.Count != 0;

            if (!option.ToggleOnOff.Key.Enabled)
            {
                option.ToggleOnOff.Key.Value = PinType.A;
            }
        }

        /// <summary>
        /// Second-group counterpart of the first key rule, with pin F as the fallback. It excludes
        /// pins held by the first toggle or edge-loop key, and through Is_LoopEnd_2nd every pin
        /// other than F while LoopEnd_2nd is Off. Unlike the first group it does not drop IO2 pins.
        /// </summary>
        public static void OPTION_Toggle_Key_2nd_Rule(QToneProject project, NY2Option option)
        {
            var normalPullUpList = new Dictionary<PinType, bool>()
            {
                {PinType.A, Is_MatrixCombination_OKY(option, PinType.A)},
                {PinType.F, Is_MatrixCombination_OKY(option, PinType.F)},
                {PinType.B, Is_MatrixCombination_IO1(option, PinType.B)},
                {PinType.C, Is_MatrixCombination_IO2(option, PinType.C)}
            };

            bool isInList = option.ToggleOnOff_2nd.Key.List.ContainsKey(option.ToggleOnOff_2nd.Key.Value);

            var items =
                    OptionFactory.GetList<PinType>(
                        project.Chip.ICSeries,
                        ItemType.ToggleKey_2nd);

            var list = items.ToList();

            if (option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                foreach (var item in items
                    .Where(item => project.Pins.ContainsKey(item))
                    .Where(item => !Is_MatrixCombination(option, item)))
                {
                    list.Remove(item);
                }
            }

            foreach (var item in items.Where(item => project.Pins.ContainsKey(item)))
            {
                var pin = project.Pins[item] as NY2Pin;

                if ((pin != null && pin.IO.Value == PinIoModeType.Output) ||
                    Is_AlarmSnooze_Key(option, item) ||
                    Is_ModeSwitch_Key(option, item) ||
                    Is_ToggleOnOff_Key(option, item) ||
                    Is_EdgeLoop_Key(option, item) ||
                    Is_MotorRecover1_InputPin_Key(option, item) ||
                    Is_MotorRecover2_InputPin_Key(option, item) ||
                    Is_MotorRecover1_OutputPin_Key(option, item) ||
                    Is_MotorRecover2_OutputPin_Key(option, item) ||
                    Is_MatrixCombination_IO3(option, item) ||
                    Is_MatrixCombination_IO4(option, item) ||
                    Is_LoopEnd_2nd(option, item))
                {
                    list.Remove(item);
                }
            }

            int count = option.ToggleOnOff_2nd.Key.List.Count;

            foreach (var item in items)
            {
                if (list.Contains(item) && !option.ToggleOnOff_2nd.Key.List.ContainsKey(item))
                {
                    option.ToggleOnOff_2nd.Key.List[item] =
                        new BaseOption<PinType>(item, true, project.Chip.ICSeries);
                }

                if (!list.Contains(item) &&
                    option.ToggleOnOff_2nd.Key.List.ContainsKey(item))
                {
                    option.ToggleOnOff_2nd.Key.List.Remove(item);
                }
            }

            option.ToggleOnOff_2nd.Key.List.IoPinSort(
                            OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.ToggleKey_2nd));

            if (list.Count != 0)
            {
                if (!list.Contains(option.ToggleOnOff_2nd.Key.Value))
                {
                    option.ToggleOnOff_2nd.Key.Value = list[0];
                }
                else
                {
                    if ((count == 0 && option.ToggleOnOff_2nd.Key.List.Count != 0) || !isInList)
                    {
                        option.ToggleOnOff_2nd.Key.OnPropertyChanged("Value");
                    }
                }
            }

            foreach (var item in option.ToggleOnOff_2nd.Key.List)
            {
                string itemText = OptionFactory.GetOptionText<PinType>(
                    project.Chip.ICSeries, item.Key);

                if (normalPullUpList.ContainsKey(item.Key) && normalPullUpList[item.Key])
                {
                    itemText = itemText + "->VDD";
                }

                if (itemText != item.Value.Text)
                {
                    item.Value.Text = itemText;

                    if (option.ToggleOnOff_2nd.Key.Value == item.Key)
                    {
                        option.ToggleOnOff_2nd.Key.ReLoadValue();
                    }
                }
            }

            // Falling back to F keeps OPTION_LoopEnd_Rule's test for LoopEnd_2nd, that the key
            // equals F, satisfiable.
            option.ToggleOnOff_2nd.Key.Enabled =
                 (option.ToggleOnOff_2nd.Value == SwitchType.Off || option.EdgeLoop_2nd.Value == SwitchType.Off)
                 && list.Count != 0;

            if (!option.ToggleOnOff_2nd.Key.Enabled)
            {
                option.ToggleOnOff_2nd.Key.Value = PinType.F;
            }
        }

        #endregion Toggle

        #region LoopOnOff

        /// <summary>
        /// LoopOnOff and LoopEnd exclude each other: LoopOnOff is editable only while LoopEnd is
        /// On, and OPTION_LoopEnd_Rule requires LoopOnOff to be On. Both also require EdgeLoop Off,
        /// so turning EdgeLoop back On forces each of them to On.
        /// </summary>
        public static void OPTION_LoopOnOff_Rule(NY2Option option)
        {
            option.LoopOnOff.Enabled =
                option.EdgeLoop.Value == SwitchType.Off && option.LoopEnd.Value == SwitchType.On;

            option.LoopOnOff_2nd.Enabled =
                option.EdgeLoop_2nd.Value == SwitchType.Off && option.LoopEnd_2nd.Value == SwitchType.On;

            if (!option.LoopOnOff.Enabled)
            {
                option.LoopOnOff.Value = SwitchType.On;
            }

            if (!option.LoopOnOff_2nd.Enabled)
            {
                option.LoopOnOff_2nd.Value = SwitchType.On;
            }
        }

        #endregion LoopOnOff

        #region LoopEnd

        /// <summary>
        /// Besides EdgeLoop Off and LoopOnOff On, LoopEnd needs the first toggle key to be A.
        /// Is_LoopEnd then bars every other pin from that key list, so LoopEnd Off holds the key at
        /// A. Example: with toggle key B, LoopEnd is disabled and kept On.
        /// </summary>
        public static void OPTION_LoopEnd_Rule(NY2Option option)
        {
            option.LoopEnd.Enabled =
                option.EdgeLoop.Value == SwitchType.Off && option.ToggleOnOff.Key.Value == PinType.A && option.LoopOnOff.Value == SwitchType.On;

            option.LoopEnd_2nd.Enabled =
                option.EdgeLoop_2nd.Value == SwitchType.Off && option.ToggleOnOff_2nd.Key.Value == PinType.F && option.LoopOnOff_2nd.Value == SwitchType.On;

            if (!option.LoopEnd.Enabled)
            {
                option.LoopEnd.Value = SwitchType.On;
            }

            if (!option.LoopEnd_2nd.Enabled)
            {
                option.LoopEnd_2nd.Value = SwitchType.On;
            }
        }

        #endregion LoopEnd

        #region TriggerFunciton & OKY Reset

        /// <summary>
        /// Only pins A and F are handled; every other pin returns unchanged. A follows the first
        /// group's EdgeLoop and F follows EdgeLoop_2nd, and the setting can only change while that
        /// switch is On.
        /// </summary>
        public static void PIN_TriggerFunciton_Rule(NY2Option option, NY2Pin pin)
        {
            if (pin.PinType != PinType.A && pin.PinType != PinType.F)
            {
                return;
            }

            pin.InputOption.TriggerFunction.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !Is_MotorRecover1_InputPin_Key(option, pin.PinType) &&
                ((pin.PinType == PinType.A && option.EdgeLoop.Value == SwitchType.On) ||
                    (pin.PinType != PinType.A && option.EdgeLoop_2nd.Value == SwitchType.On));

            // BigLoop is the fallback, and it is also the value OPTION_EdgeLoop_Rule requires
            // before EdgeLoop may be turned Off.
            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton.BigLoop;
            }
        }

        /// <summary>
        /// Decides whether the Reset setting of pin A or F is editable; other pins return
        /// unchanged. It needs the pin's trigger function to be BigLoop, plus either another input
        /// pin (for A) or a qualifying feedback arrangement.
        /// </summary>
        public static void PIN_ResetOnOff_Rule(QToneProject project, NY2Option option, NY2Pin pin)
        {
            if (pin.PinType != PinType.A && pin.PinType != PinType.F)
            {
                return;
            }

            bool isInput1;
            bool isInternalFeedbackKey;

            if (pin.PinType == PinType.A)
            {
                // isInput1 is true when no pin other than A is an Input, and Reset on A is then
                // reachable only through the internal-feedback test. Example: A and B both Input
                // gives isInput1 false, so Reset on A is enabled whenever A's trigger function is
                // BigLoop.
                isInput1 = project.Pins
                    .All(localPin => localPin.Key == pin.PinType ||
                        localPin.Value.IO.Value != PinIoModeType.Input);

                // True when InternalFeedback is Off and its selected key is some other pin that is
                // currently an Output. Example: InternalFeedback Off with key C, and C an Output,
                // enables Reset on A even when A is the only input.
                isInternalFeedbackKey = project.Pins
                    .Any(localPin => localPin.Value.IO.Value == PinIoModeType.Output &&
                        localPin.Key != pin.PinType &&
                        option.InternalFeedback.Value == SwitchType.Off &&
                        option.InternalFeedback.Key.Value == localPin.Key);
            }
            else
            {
                // For F the sole-input test is fixed at true, so Reset depends only on F being an
                // Input that is not motor recover 1's input pin.
                isInput1 = true;
                isInternalFeedbackKey = pin.IO.Value == PinIoModeType.Input &&
                    !Is_MotorRecover1_InputPin_Key(option, pin.PinType);
            }

            // Bitwise | on two bools gives the same result as ||. A disabled Reset falls back to
            // OKYResetSwitch.On.
            pin.InputOption.Reset.Enabled = pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.BigLoop &&
                    (!isInput1 | isInternalFeedbackKey);

            if (!pin.InputOption.Reset.Enabled)
            {
                pin.InputOption.Reset.Value = OKYResetSwitch.On;
            }
        }

        #endregion TriggerFunciton & OKY Reset

        #region POPSentences ( Page1 &  Page2 )

        /// <summary>
        /// The first page's power-on-play sentence is available when PowerOnPlay or AlarmSnooze is
        /// Off, and the second page's also needs ModeSwitch Off. A disabled sentence falls back to
        /// the OKY1 step table. Once both switch rules have run, at most one of the two switches is
        /// Off.
        /// </summary>
        public static void SENTENCE_POPSentences_Rule(QToneProject project, NY2Option option)
        {
            project.Sentences.POPSentence.Enabled =
                option.PowerOnPlay.Value == SwitchType.Off ||
                option.AlarmSnooze.Value == SwitchType.Off;

            project.Sentences_Page2.POPSentence.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                project.Sentences.POPSentence.Enabled;

            if (!project.Sentences.POPSentence.Enabled)
            {
                project.Sentences.POPSentence.SentenceType.Value = StepTableType.OKY1;
            }

            if (!project.Sentences_Page2.POPSentence.Enabled)
            {
                project.Sentences_Page2.POPSentence.SentenceType.Value = StepTableType.OKY1;
            }
        }

        #endregion POPSentences ( Page1 &  Page2 )

        #region JumpSentences ( Page1 &  Page2 )

        /// <summary>
        /// The jump sentence depends only on AlarmSnooze on the first page, and also on ModeSwitch
        /// Off on the second. A disabled sentence is reset to OKY1.
        /// </summary>
        public static void SENTENCE_JumpSentences_Rule(QToneProject project, NY2Option option)
        {
            project.Sentences.JumpSentence.Enabled =
                option.AlarmSnooze.Value == SwitchType.Off;

            project.Sentences_Page2.JumpSentence.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                project.Sentences.JumpSentence.Enabled;

            if (!project.Sentences.JumpSentence.Enabled)
            {
                project.Sentences.JumpSentence.SentenceType.Value = StepTableType.OKY1;
            }

            if (!project.Sentences_Page2.JumpSentence.Enabled)
            {
                project.Sentences_Page2.JumpSentence.SentenceType.Value = StepTableType.OKY1;
            }
        }

        #endregion JumpSentences ( Page1 &  Page2 )

        #region FundamentalSentences

        /// <summary>
        /// A pin's fundamental range can be edited when the pin is an input or the selected
        /// internal-feedback key, and is not held by mode switch, a motor-recover input or the
        /// IO1/IO2 matrix roles. The default isSelectKey of true makes the feedback tests use the
        /// selected keys here, not the fixed pins C and E.
        /// </summary>
        public static void SENTENCE_SentenceRange_Rule(NY2Option option, NY2Pin pin)
        {
            pin.Range.Enabled =
                (pin.IO.Value == PinIoModeType.Input || Is_InternalFeedback_Key(option, pin.PinType) ||
                    Is_InternalFeedback_2nd_Key(option, pin.PinType)) &&
                !Is_ModeSwitch_Key(option, pin.PinType) &&
                !Is_MotorRecover1_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_InputPin_Key(option, pin.PinType) &&
                !(option.VoiceSelect.Value == SwitchType.Off && pin.PinType == PinType.C) &&
                !(option.VoiceSelect_2nd.Value == SwitchType.Off && pin.PinType == PinType.B) &&
                !Is_MatrixCombination_IO1(option, pin.PinType) &&
                !Is_MatrixCombination_IO2(option, pin.PinType);

            // The second-page range follows the first and also needs ModeSwitch Off. Each disabled
            // range has its step table reset to OKY1.
            pin.Range_2nd.Enabled =
                pin.Range.Enabled && option.ModeSwitch.Value == SwitchType.Off;

            if (!pin.Range.Enabled)
            {
                pin.Range.SentenceType.Value = StepTableType.OKY1;
            }

            if (!pin.Range_2nd.Enabled)
            {
                pin.Range_2nd.SentenceType.Value = StepTableType.OKY1;
            }
        }

        /// <summary>
        /// Enables a pin's per-target matrix ranges while a matrix mode is active, and the
        /// second-page ranges only while ModeSwitch is also Off. Both loops skip the VDD entry of
        /// pins A and F, so its Enabled flag keeps its old value; on every other pin the VDD entry
        /// is switched like the rest. No value is reset when a range is disabled.
        /// </summary>
        public static void SENTENCE_Matrix_SentenceRange_Rule(NY2Option option, NY2Pin pin)
        {
            pin.MatrixRange.Enabled = option.MatrixCombination.Value != MatrixCombinationType.Off;
            pin.MatrixRange_2nd.Enabled = pin.MatrixRange.Enabled &&
                option.ModeSwitch.Value == SwitchType.Off;

            foreach (var runPin in pin.MatrixRange
                .Where(runPin => runPin.Key != PinType.VDD ||
                    (pin.PinType != PinType.A && pin.PinType != PinType.F)))
            {
                runPin.Value.Enabled = option.MatrixCombination.Value != MatrixCombinationType.Off;
            }

            foreach (var runPin in pin.MatrixRange_2nd
                .Where(runPin => runPin.Key != PinType.VDD ||
                    (pin.PinType != PinType.A && pin.PinType != PinType.F)))
            {
                runPin.Value.Enabled = option.MatrixCombination.Value != MatrixCombinationType.Off &&
                    option.ModeSwitch.Value == SwitchType.Off;
            }
        }

        #endregion FundamentalSentences

        #region Motor  ( InternalFeedback )

        /// <summary>
        /// Internal feedback is editable only while both motor-recover switches are On, and
        /// Is_MotorRecover_Excluded empties the motor-recover candidate lists whenever either
        /// feedback switch is Off, so the two features exclude each other. The first switch also
        /// needs pin C not to be the mode-switch key, and the second needs pin E free of it. No
        /// fallback value is forced when a switch is disabled.
        /// </summary>
        public static void OPTION_InternalFeedback_Rule(QToneProject project, NY2Option option)
        {
            option.InternalFeedback.Enabled =
                !Is_ModeSwitch_Key(option, PinType.C) &&
                option.MotorRecover1.Value == SwitchType.On &&
                option.MotorRecover2.Value == SwitchType.On;

            option.InternalFeedback_2nd.Enabled =
                !Is_ModeSwitch_Key(option, PinType.E) &&
                option.MotorRecover1.Value == SwitchType.On &&
                option.MotorRecover2.Value == SwitchType.On;
        }

        /// <summary>
        /// Sets whether each internal-feedback key can be edited and refreshes the labels. The
        /// first key's list is only relabelled, never filtered. The second key's list is synced
        /// against the InternalFeedbackKey_2nd factory list minus the IO3 and IO4 matrix pins when
        /// the key is editable, and otherwise the key is set to PinType.F.
        /// </summary>
        public static void OPTION_InternalFeedback_Key_Rule(QToneProject project, NY2Option option)
        {
            var normalPullUpList = new Dictionary<PinType, bool>()
            {
                {PinType.A, Is_MatrixCombination_OKY(option, PinType.A)},
                {PinType.F, Is_MatrixCombination_OKY(option, PinType.F)},
                {PinType.B, Is_MatrixCombination_IO1(option, PinType.B)},
                {PinType.C, Is_MatrixCombination_IO2(option, PinType.C)}
            };

            option.InternalFeedback.Key.Enabled = option.InternalFeedback.Value == SwitchType.Off;
            option.InternalFeedback_2nd.Key.Enabled = option.InternalFeedback_2nd.Value == SwitchType.Off;

            foreach (var item in option.InternalFeedback.Key.List)
            {
                string itemText = OptionFactory.GetOptionText<PinType>(
                    project.Chip.ICSeries, item.Key);

                if (normalPullUpList.ContainsKey(item.Key) && normalPullUpList[item.Key])
                {
                    itemText = itemText + "->VDD";
                }

                if (itemText != item.Value.Text)
                {
                    item.Value.Text = itemText;

                    if (option.InternalFeedback.Key.Value == item.Key)
                    {
                        option.InternalFeedback.Key.ReLoadValue();
                    }
                }
            }

            if (option.InternalFeedback_2nd.Key.Enabled)
            {
                bool isInList = option.InternalFeedback_2nd.Key.List.ContainsKey(option.InternalFeedback_2nd.Key.Value);
                var pinTypes = OptionFactory.GetList<PinType>(
                                    project.Chip.ICSeries,
                                    ItemType.InternalFeedbackKey_2nd);
                var list = new List<PinType>(pinTypes);

                // Removes pin D in any matrix mode and pin E in Mode2, Mode6 and Mode10.
                foreach (var item in pinTypes)
                {
                    if (Is_MatrixCombination_IO3(option, item) ||
                        Is_MatrixCombination_IO4(option, item))
                    {
                        list.Remove(item);
                    }
                }

                int count = option.InternalFeedback_2nd.Key.List.Count;

                foreach (var item in pinTypes)
                {
                    if (list.Contains(item) && !option.InternalFeedback_2nd.Key.List.ContainsKey(item))
                    {
                        option.InternalFeedback_2nd.Key.List[item] =
                            new BaseOption<PinType>(item, true, project.Chip.ICSeries);
                    }

                    if (!list.Contains(item) && option.InternalFeedback_2nd.Key.List.ContainsKey(item))
                    {
                        option.InternalFeedback_2nd.Key.List.Remove(item);
                    }

                    // Here sorting and the selection repair sit inside the per-item loop, so they
                    // run once per factory item. The chosen Value depends only on list, so it ends
                    // the same as one pass after the loop would, while the manual PropertyChanged
                    // can be raised on several iterations.
                    option.InternalFeedback_2nd.Key.List.IoPinSort(
                        OptionFactory.GetList<PinType>(
                            project.Chip.ICSeries,
                            ItemType.InternalFeedbackKey_2nd));

                    if (list.Count != 0)
                    {
                        if (!list.Contains(option.InternalFeedback_2nd.Key.Value))
                        {
                            option.InternalFeedback_2nd.Key.Value = list[0];
                        }
                        else
                        {
                            if ((count == 0 && option.InternalFeedback_2nd.Key.List.Count != 0) || !isInList)
                            {
                                option.InternalFeedback_2nd.Key.OnPropertyChanged("Value");
                            }
                        }
                    }
                }
            }
            else
            {
                // A disabled second key is set to PinType.F and its list is left as it is.
                option.InternalFeedback_2nd.Key.Value = PinType.F;
            }

            // The second list is relabelled after the sync, so new entries also get the "->VDD"
            // suffix where the matrix mode calls for it.
            foreach (var item in option.InternalFeedback_2nd.Key.List)
            {
                string itemText = OptionFactory.GetOptionText<PinType>(
                    project.Chip.ICSeries, item.Key);

                if (normalPullUpList.ContainsKey(item.Key) && normalPullUpList[item.Key])
                {
                    itemText = itemText + "->VDD";
                }

                if (itemText != item.Value.Text)
                {
                    item.Value.Text = itemText;

                    if (option.InternalFeedback_2nd.Key.Value == item.Key)
                    {
                        option.InternalFeedback_2nd.Key.ReLoadValue();
                    }
                }
            }
        }

        /// <summary>
        /// Each motor-recover switch is editable only while at least one sensor-input pin and one
        /// motor-output pin from the chip's lists remain free. Both lists and both switches use the
        /// same exclusion test, which does not look at the motor-recover pins, so a pin in both
        /// factory lists counts toward both.
        /// </summary>
        public static void OPTION_MotorRecover_Rule(QToneProject project, NY2Option option)
        {
            var inputPins = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.MotorRecover1_SeneorInput);

            var inputList = new List<PinType>(inputPins);

            foreach (var item in inputPins)
            {
                // Any feedback switch being Off excludes every pin, so both counts drop to 0 and
                // the switch is disabled. Example: InternalFeedback_2nd Off disables MotorRecover1
                // and MotorRecover2, and both are reset to On below.
                if (Is_MotorRecover_Excluded(option, item))
                {
                    inputList.Remove(item);
                }
            }

            var outputPins = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.MotorRecover1_MotorOutput);

            var outputList = new List<PinType>(outputPins);

            foreach (var item in outputPins)
            {
                if (Is_MotorRecover_Excluded(option, item))
                {
                    outputList.Remove(item);
                }
            }

            option.MotorRecover1.Enabled = outputList.Count != 0 && inputList.Count != 0;

            inputPins = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.MotorRecover2_SeneorInput);

            inputList = new List<PinType>(inputPins);

            foreach (var item in inputPins)
            {
                if (Is_MotorRecover_Excluded(option, item))
                {
                    inputList.Remove(item);
                }
            }

            outputPins = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.MotorRecover2_MotorOutput);

            outputList = new List<PinType>(outputPins);

            foreach (var item in outputPins)
            {
                if (Is_MotorRecover_Excluded(option, item))
                {
                    outputList.Remove(item);
                }
            }

            option.MotorRecover2.Enabled = outputList.Count != 0 && inputList.Count != 0;

            // Falling back to On releases this switch's pins, since the Is_MotorRecover*_Key
            // predicates match only while the switch is Off.
            if (!option.MotorRecover1.Enabled)
            {
                option.MotorRecover1.Value = SwitchType.On;
            }

            if (!option.MotorRecover2.Enabled)
            {
                option.MotorRecover2.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Each output pin selector is editable only while its switch is Off. Unlike the input
        /// pins, its list is not rebuilt here.
        /// </summary>
        public static void OPTION_MotorRecover_OutputPin_Rule(NY2Option option)
        {
            option.MotorRecover1.OutputPin.Enabled = option.MotorRecover1.Value == SwitchType.Off;
            option.MotorRecover2.OutputPin.Enabled = option.MotorRecover2.Value == SwitchType.Off;
        }

        /// <summary>
        /// Rebuilds the sensor-input pick lists of both motor-recover switches from their factory
        /// lists minus excluded pins. The sync runs whether or not the selector is enabled, and a
        /// disabled selector keeps its value. As in OPTION_InternalFeedback_Key_Rule, sorting and
        /// the selection repair run inside the per-item loop.
        /// </summary>
        public static void OPTION_MotorRecover_InputPin_Rule(QToneProject project, NY2Option option)
        {
            option.MotorRecover1.InputPin.Enabled = option.MotorRecover1.Value == SwitchType.Off;

            bool isInList = option.MotorRecover1.InputPin.List.ContainsKey(option.MotorRecover1.InputPin.Value);
            var pinTypes = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.MotorRecover1_SeneorInput);
            var list = new List<PinType>(pinTypes);

            foreach (var item in pinTypes)
            {
                if (Is_MotorRecover_Excluded(option, item))
                {
                    list.Remove(item);
                }
            }

            int count = option.MotorRecover1.InputPin.List.Count;

            foreach (var item in pinTypes)
            {
                if (list.Contains(item) && !option.MotorRecover1.InputPin.List.ContainsKey(item))
                {
                    option.MotorRecover1.InputPin.List[item] =
                        new BaseOption<PinType>(item, true, project.Chip.ICSeries);
                }

                if (!list.Contains(item) && option.MotorRecover1.InputPin.List.ContainsKey(item))
                {
                    option.MotorRecover1.InputPin.List.Remove(item);
                }

                option.MotorRecover1.InputPin.List.IoPinSort(
                    OptionFactory.GetList<PinType>(
                        project.Chip.ICSeries,
                        ItemType.MotorRecover1_SeneorInput));

                if (list.Count != 0)
                {
                    if (!list.Contains(option.MotorRecover1.InputPin.Value))
                    {
                        option.MotorRecover1.InputPin.Value = list[0];
                    }
                    else
                    {
                        if ((count == 0 && option.MotorRecover1.InputPin.List.Count != 0) || !isInList)
                        {
                            option.MotorRecover1.InputPin.OnPropertyChanged("Value");
                        }
                    }
                }
            }

            // Same steps for MotorRecover2. isInList, pinTypes, list and count are all recomputed,
            // so nothing carries over from the first switch.
            option.MotorRecover2.InputPin.Enabled = option.MotorRecover2.Value == SwitchType.Off;

            isInList = option.MotorRecover2.InputPin.List.ContainsKey(option.MotorRecover2.InputPin.Value);
            pinTypes = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.MotorRecover2_SeneorInput);
            list = new List<PinType>(pinTypes);

            foreach (var item in pinTypes)
            {
                if (Is_MotorRecover_Excluded(option, item))
                {
                    list.Remove(item);
                }
            }

            count = option.MotorRecover2.InputPin.List.Count;

            foreach (var item in pinTypes)
            {
                if (list.Contains(item) && !option.MotorRecover2.InputPin.List.ContainsKey(item))
                {
                    option.MotorRecover2.InputPin.List[item] =
                        new BaseOption<PinType>(item, true, project.Chip.ICSeries);
                }

                if (!list.Contains(item) && option.MotorRecover2.InputPin.List.ContainsKey(item))
                {
                    option.MotorRecover2.InputPin.List.Remove(item);
                }

                option.MotorRecover2.InputPin.List.IoPinSort(
                    OptionFactory.GetList<PinType>(
                        project.Chip.ICSeries,
                        ItemType.MotorRecover2_SeneorInput));

                if (list.Count != 0)
                {
                    if (!list.Contains(option.MotorRecover2.InputPin.Value))
                    {
                        option.MotorRecover2.InputPin.Value = list[0];
                    }
                    else
                    {
                        if ((count == 0 && option.MotorRecover2.InputPin.List.Count != 0) || !isInList)
                        {
                            option.MotorRecover2.InputPin.OnPropertyChanged("Value");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Signal selectors follow their switch: each is editable only while that switch is Off,
        /// and no fallback value is set.
        /// </summary>
        public static void OPTION_MotorRecover_Signal_Rule(NY2Option option)
        {
            option.MotorRecover1.Signal.Enabled = option.MotorRecover1.Value == SwitchType.Off;
            option.MotorRecover2.Signal.Enabled = option.MotorRecover2.Value == SwitchType.Off;
        }

        /// <summary>
        /// The shared recovery time is editable while either switch is Off.
        /// </summary>
        public static void OPTION_MotorRecover_Time_Rule(NY2Option option)
        {
            option.MotorRecoverTime.Enabled =
                option.MotorRecover1.Value == SwitchType.Off ||
                option.MotorRecover2.Value == SwitchType.Off;
        }

        /// <summary>
        /// Enables the OKY step tables that some setting can reach. Page 1's OKY2 is enabled when
        /// pin F is a plain input, when the second feedback key is F, or when any pin range or the
        /// POP or jump sentence is enabled and set to OKY2. Page 2 adds the condition ModeSwitch
        /// Off. Nothing changes when the option is not an NY2Option.
        /// </summary>
        public static void OKYStepTableRule(QToneProject project)
        {
            var option = project.Option as NY2Option;

            if (option != null)
            {
                // Pins that are not NY2Pin are left out. The lookups for B, C, D and E below use
                // the indexer, so a missing one throws KeyNotFoundException.
                var pinDictionary = new Dictionary<PinType, NY2Pin>();

                foreach (var item in project.Pins)
                {
                    var pin = item.Value as NY2Pin;

                    if (pin != null)
                    {
                        pinDictionary.Add(item.Key, pin);
                    }
                }

                // Page 2's OKY1 table is available only while ModeSwitch is Off.
                project.Sentences_Page2[StepTableType.OKY1].Enabled =
                        option.ModeSwitch.Value == SwitchType.Off;

                // F counts as an input unless motor recover 1 is active with F as its sensor
                // input. Example: F an Input, MotorRecover1 Off and its input pin F gives false,
                // while the same with MotorRecover1 On gives true.
                bool isInput1 = pinDictionary.ContainsKey(PinType.F) &&
                                pinDictionary[PinType.F].IO.Value == PinIoModeType.Input &&
                                (option.MotorRecover1.Value != SwitchType.Off || option.MotorRecover1.InputPin.Value != PinType.F);

                project.Sentences[StepTableType.OKY2].Enabled =
                    isInput1 ||
                    (option.InternalFeedback_2nd.Value == SwitchType.Off && option.InternalFeedback_2nd.Key.Value == PinType.F) ||
                    (pinDictionary[PinType.B].Range.Enabled && pinDictionary[PinType.B].Range.SentenceType.Value == StepTableType.OKY2) ||
                    (pinDictionary[PinType.C].Range.Enabled && pinDictionary[PinType.C].Range.SentenceType.Value == StepTableType.OKY2) ||
                    (pinDictionary[PinType.D].Range.Enabled && pinDictionary[PinType.D].Range.SentenceType.Value == StepTableType.OKY2) ||
                    (pinDictionary[PinType.E].Range.Enabled && pinDictionary[PinType.E].Range.SentenceType.Value == StepTableType.OKY2) ||
                    (project.Sentences.POPSentence.Enabled && project.Sentences.POPSentence.SentenceType.Value == StepTableType.OKY2) ||
                    (project.Sentences.JumpSentence.Enabled && project.Sentences.JumpSentence.SentenceType.Value == StepTableType.OKY2);

                // Same test as above, using the second-page ranges and sentences.
                bool isMatrix1Page2 =
                    isInput1 ||
                    (option.InternalFeedback_2nd.Value == SwitchType.Off && option.InternalFeedback_2nd.Key.Value == PinType.F) ||
                    (pinDictionary[PinType.B].Range_2nd.Enabled && pinDictionary[PinType.B].Range_2nd.SentenceType.Value == StepTableType.OKY2) ||
                    (pinDictionary[PinType.C].Range_2nd.Enabled && pinDictionary[PinType.C].Range_2nd.SentenceType.Value == StepTableType.OKY2) ||
                    (pinDictionary[PinType.D].Range_2nd.Enabled && pinDictionary[PinType.D].Range_2nd.SentenceType.Value == StepTableType.OKY2) ||
                    (pinDictionary[PinType.E].Range_2nd.Enabled && pinDictionary[PinType.E].Range_2nd.SentenceType.Value == StepTableType.OKY2) ||
                    (project.Sentences_Page2.POPSentence.Enabled && project.Sentences_Page2.POPSentence.SentenceType.Value == StepTableType.OKY2) ||
                    (project.Sentences_Page2.JumpSentence.Enabled && project.Sentences_Page2.JumpSentence.SentenceType.Value == StepTableType.OKY2);

                // The & on two bools gives the same result as &&.
                project.Sentences_Page2[StepTableType.OKY2].Enabled =
                    option.ModeSwitch.Value == SwitchType.Off & isMatrix1Page2;
            }
        }

        #endregion Motor  ( InternalFeedback )

        #region DataReset

        /// <summary>
        /// Resets an OKY pin's range against its own sentence table, with pin.Range as both the
        /// range and its reference. The table's MaxSentenceCount is the index, and the count is
        /// clamped to it, so count &lt; index + 1 always holds and the private ResetRangeList
        /// always builds the full list. Example: MaxSentenceCount 8 with 5 sentences gives indexes
        /// 0 to 4, and a selected value outside them becomes -1.
        /// </summary>
        public static void ResetRangeList_OKY(QToneProject project, PinType pinType,
            StepTableType stepTableType, bool isMode2)
        {
            var pin = project.Pins[pinType] as NY2Pin;

            if (pin != null)
            {
                if (!isMode2)
                {
                    ResetRangeList(
                        pin.Range,
                        project.Sentences[stepTableType].MaxSentenceCount,
                        project.Sentences[stepTableType].SentenceCollection.Count > project.Sentences[stepTableType].MaxSentenceCount ?
                            project.Sentences[stepTableType].MaxSentenceCount : project.Sentences[stepTableType].SentenceCollection.Count,
                        pin.Range);
                }

                if (isMode2)
                {
                    ResetRangeList(
                        pin.Range_2nd,
                        project.Sentences_Page2[stepTableType].MaxSentenceCount,
                        project.Sentences_Page2[stepTableType].SentenceCollection.Count > project.Sentences_Page2[stepTableType].MaxSentenceCount ?
                            project.Sentences_Page2[stepTableType].MaxSentenceCount : project.Sentences_Page2[stepTableType].SentenceCollection.Count,
                        pin.Range_2nd);
                }
            }
        }

        /// <summary>
        /// Decides whether a pin's range may use the OKY2 table, measured against pin A's range on
        /// the same page and the OKY1 table's MaxSentenceCount. isMode2 picks Range_2nd and the
        /// page-2 table. Nothing happens unless both pins are NY2Pin, and both are read with the
        /// indexer without a ContainsKey check.
        /// </summary>
        public static void ResetSentenceType(QToneProject project, PinType pinType, int subCount, bool isMode2)
        {
            var pin = project.Pins[pinType] as NY2Pin;
            var pinOKY = project.Pins[PinType.A] as NY2Pin;
            var range = pin == null ? null : !isMode2 ? pin.Range : pin.Range_2nd;
            var okyRange = pinOKY == null ? null : !isMode2 ? pinOKY.Range : pinOKY.Range_2nd;
            var maxSentenceCount = !isMode2 ? project.Sentences[StepTableType.OKY1].MaxSentenceCount :
                project.Sentences_Page2[StepTableType.OKY1].MaxSentenceCount;

            if (range != null && okyRange != null)
            {
                ResetSentenceType(range, subCount, maxSentenceCount, okyRange, true);
            }
        }

        /// <summary>
        /// Clamps a pin range against whichever table its SentenceType selects on the chosen page.
        /// The reference range comes from pin A for OKY1 and from pin F otherwise, and subCount is
        /// subtracted from the maximum only for OKY1. Example: OKY1 with MaxSentenceCount 16,
        /// subCount 2 and 20 sentences gives index 14 and count 16.
        /// </summary>
        public static void ResetRangeList(QToneProject project, PinType pinType,
            int subCount, bool isMode2)
        {
            var pin = project.Pins[pinType] as NY2Pin;
            var range = pin == null ? null : !isMode2 ? pin.Range : pin.Range_2nd;
            var sentenceTable = range == null ? null : !isMode2 ?
                project.Sentences[range.SentenceType.Value] : project.Sentences_Page2[range.SentenceType.Value];
            // A null range leaves pinOKY and okyRange null, so the call below is skipped. The
            // okyRange check is what guards the later use of range and sentenceTable.
            var pinOKY = range == null ? null : (range.SentenceType.Value == StepTableType.OKY1 ?
                project.Pins[PinType.A] : project.Pins[PinType.F]) as NY2Pin;
            var okyRange = pinOKY == null ? null : !isMode2 ? pinOKY.Range : pinOKY.Range_2nd;

            if (okyRange != null)
            {
                ResetRangeList(
                    range,
                    sentenceTable.MaxSentenceCount - (range.SentenceType.Value == StepTableType.OKY1 ? subCount : 0),
                    sentenceTable.SentenceCollection.Count > sentenceTable.MaxSentenceCount ?
                        sentenceTable.MaxSentenceCount : sentenceTable.SentenceCollection.Count,
                    okyRange);
            }
        }

        /// <summary>
        /// Matrix counterpart of ResetSentenceType. It looks up the range for one matrix target and
        /// measures it against pin F's range and the OKY2 table's maximum. Passing isPin false
        /// makes OKY1 the optional table, with OKY2 as the fallback. A missing pin or target skips
        /// the work, but pin F itself is read without a ContainsKey check.
        /// </summary>
        public static void MatrixResetSentenceType(QToneProject project, PinType pinType,
            PinType matrixPinType, int subCount, bool isMode2)
        {
            var pin = project.Pins.ContainsKey(pinType) ? project.Pins[pinType] as NY2Pin : null;
            var pinOKY = project.Pins[PinType.F] as NY2Pin;
            bool contain = pin != null &&
                (!isMode2 ? pin.MatrixRange.ContainsKey(matrixPinType) : pin.MatrixRange_2nd.ContainsKey(matrixPinType));
            var range = contain ? !isMode2 ? pin.MatrixRange[matrixPinType] : pin.MatrixRange_2nd[matrixPinType] : null;
            var okyRange = contain && pinOKY != null ? !isMode2 ? pinOKY.Range : pinOKY.Range_2nd : null;
            var maxSentenceCount = contain ?
                    !isMode2 ? project.Sentences[StepTableType.OKY2].MaxSentenceCount :
                    project.Sentences_Page2[StepTableType.OKY2].MaxSentenceCount : 0;

            if (range != null && okyRange != null)
            {
                ResetSentenceType(range, subCount, maxSentenceCount, okyRange, false);
            }
        }

        /// <summary>
        /// Matrix counterpart of ResetRangeList: here subCount is subtracted only when the range
        /// uses OKY2, while the reference range still comes from A for OKY1 and from F otherwise.
        /// </summary>
        public static void MatrixResetRangeList(QToneProject project, PinType pinType,
            PinType matrixPinType, int subCount, bool isMode2)
        {
            var pin = project.Pins.ContainsKey(pinType) ? project.Pins[pinType] as NY2Pin : null;
            var range = pin == null ? null : !isMode2 ? pin.MatrixRange.ContainsKey(matrixPinType) ? pin.MatrixRange[matrixPinType] : null
                :  pin.MatrixRange_2nd.ContainsKey(matrixPinType) ? pin.MatrixRange_2nd[matrixPinType] : null;
            var pinOKY = range == null ? null : (range.SentenceType.Value == StepTableType.OKY1 ?
                project.Pins[PinType.A] : project.Pins[PinType.F]) as NY2Pin;
            var sentenceTable = range == null ? null : !isMode2 ?
                project.Sentences[range.SentenceType.Value] : project.Sentences_Page2[range.SentenceType.Value];
            var okyRange = pinOKY == null ? null : !isMode2 ? pinOKY.Range : pinOKY.Range_2nd;

            if (okyRange != null)
            {
                ResetRangeList(
                    range,
                    sentenceTable.MaxSentenceCount - (range.SentenceType.Value == StepTableType.OKY2 ? subCount : 0),
                    sentenceTable.SentenceCollection.Count > sentenceTable.MaxSentenceCount ?
                        sentenceTable.MaxSentenceCount : sentenceTable.SentenceCollection.Count,
                    okyRange);
            }
        }

        /// <summary>
        /// Uses a fixed subCount of 1 for the power-on-play sentence, measured against pin A on the
        /// selected page.
        /// </summary>
        public static void ResetSentenceType_POP(QToneProject project, bool isMode2)
        {
            var pinOKY = project.Pins[PinType.A] as NY2Pin;
            var range = !isMode2 ? project.Sentences.POPSentence : project.Sentences_Page2.POPSentence;
            var okyRange = pinOKY == null ? null : !isMode2 ? pinOKY.Range : pinOKY.Range_2nd;
            var maxSentenceCount = !isMode2 ? project.Sentences[StepTableType.OKY1].MaxSentenceCount :
                project.Sentences_Page2[StepTableType.OKY1].MaxSentenceCount;

            if (range != null && okyRange != null)
            {
                ResetSentenceType(range, 1, maxSentenceCount, okyRange, true);
            }
        }

        /// <summary>
        /// For the power-on-play range, 1 is subtracted from the maximum only when the sentence
        /// uses OKY1. Pin A or F, whichever the type selects, is read with the indexer without a
        /// ContainsKey check.
        /// </summary>
        public static void ResetRangeList_POP(QToneProject project, bool isMode2)
        {
            var range = !isMode2 ? project.Sentences.POPSentence : project.Sentences_Page2.POPSentence;
            var sentenceTable = !isMode2 ? project.Sentences[range.SentenceType.Value] : project.Sentences_Page2[range.SentenceType.Value];
            var pinOKY = (range.SentenceType.Value == StepTableType.OKY1 ? project.Pins[PinType.A] : project.Pins[PinType.F]) as NY2Pin;
            var okyRange = pinOKY == null ? null : !isMode2 ? pinOKY.Range : pinOKY.Range_2nd;

            if (okyRange != null)
            {
                ResetRangeList(
                 range,
                 sentenceTable.MaxSentenceCount - (range.SentenceType.Value == StepTableType.OKY1 ? 1 : 0),
                 sentenceTable.SentenceCollection.Count > sentenceTable.MaxSentenceCount ?
                     sentenceTable.MaxSentenceCount : sentenceTable.SentenceCollection.Count,
                 okyRange);
            }
        }

        /// <summary>
        /// Same as ResetSentenceType_POP with a subCount of 6. Example: MaxSentenceCount 16 and pin
        /// A's range value 9 leave OKY2 enabled, because 16 - 6 = 10 &gt; 9. A value of 10 disables
        /// it, and a jump sentence set to OKY2 falls back to OKY1.
        /// </summary>
        public static void ResetSentenceType_JUMP(QToneProject project, bool isMode2)
        {
            var pinOKY = project.Pins[PinType.A] as NY2Pin;
            var range = !isMode2 ? project.Sentences.JumpSentence : project.Sentences_Page2.JumpSentence;
            var okyRange = pinOKY == null ? null : !isMode2 ? pinOKY.Range : pinOKY.Range_2nd;
            var maxSentenceCount = !isMode2 ? project.Sentences[StepTableType.OKY1].MaxSentenceCount :
                project.Sentences_Page2[StepTableType.OKY1].MaxSentenceCount;

            if (range != null && okyRange != null)
            {
                ResetSentenceType(range, 6, maxSentenceCount, okyRange, true);
            }
        }

        /// <summary>
        /// Subtracts 6 from the maximum when the jump sentence uses OKY1, as ResetRangeList_POP
        /// does with 1.
        /// </summary>
        public static void ResetRangeList_JUMP(QToneProject project, bool isMode2)
        {
            var range = !isMode2 ? project.Sentences.JumpSentence : project.Sentences_Page2.JumpSentence;
            var sentenceTable = !isMode2 ? project.Sentences[range.SentenceType.Value] : project.Sentences_Page2[range.SentenceType.Value];
            var pinOKY = (range.SentenceType.Value == StepTableType.OKY1 ? project.Pins[PinType.A] : project.Pins[PinType.F]) as NY2Pin;
            var okyRange = pinOKY == null ? null : !isMode2 ? pinOKY.Range : pinOKY.Range_2nd;

            if (okyRange != null)
            {
                ResetRangeList(
                 range,
                 sentenceTable.MaxSentenceCount - (range.SentenceType.Value == StepTableType.OKY1 ? 6 : 0),
                 sentenceTable.SentenceCollection.Count > sentenceTable.MaxSentenceCount ?
                     sentenceTable.MaxSentenceCount : sentenceTable.SentenceCollection.Count,
                 okyRange);
            }
        }

        /// <summary>
        /// Chooses between two shapes for range.SentenceList: every index from 0 up to
        /// sentenceCount - 1, or only the entry index. The full list is used when index is not
        /// below sentenceCount, or when the reference value is below index. The reference value
        /// counts as -1 unless it is one of okyRange's own entries.
        /// </summary>
        private static void ResetRangeList(
            RuleOption_SentenceRange<int> range, int index, int sentenceCount, RuleOption_SentenceRange<int> okyRange)
        {
            // Example with index 14 and count 16: a reference value of 15 gives 16 < 15 false and
            // 15 < 14 false, so the single-entry branch keeps just 14. A reference value of 10
            // gives 10 < 14, and the list becomes 0 to 15.
            if (sentenceCount < index + 1 ||
                (okyRange.SentenceList.Contains(okyRange.Value) ? okyRange.Value : -1) < index)
            {
                // Adds every missing index below the count, then removes entries at or above it.
                // Any negative entries are kept.
                for (int i = 0; i < sentenceCount; i++)
                {
                    if (!range.SentenceList.Contains(i))
                    {
                        range.SentenceList.Add(i);
                    }
                }

                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] >= sentenceCount)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }

                // A selection that is no longer listed is cleared to -1.
                if (!range.SentenceList.Contains(range.Value) && range.Value != -1)
                {
                    range.Value = -1;
                }
                else if (!range.Enabled && !range.SentenceList.Contains(range.Value))
                {
                    range.Value = -1;
                }
            }
            else
            {
                // A negative index is never added. A disabled range takes index as its value, or
                // -1 when index is 0 or less, before the list is cut down to that one entry.
                if (!range.SentenceList.Contains(index) && index >= 0)
                {
                    range.SentenceList.Add(index);
                }

                if (!range.Enabled)
                {
                    range.Value = (index <= 0) ? -1 : index;
                }

                // Removes every entry except index, so at most that one value remains.
                for (int i = range.SentenceList.Count - 1; i >= 0; i--)
                {
                    if (range.SentenceList[i] != index)
                    {
                        range.SentenceList.RemoveAt(i);
                    }
                }

                // An enabled range keeps its value only if it equals index; any other value is
                // cleared to -1.
                if (range.Enabled && !range.SentenceList.Contains(range.Value))
                {
                    range.Value = -1;
                }
            }
        }

        /// <summary>
        /// The optional table is enabled only when sentenceCount - index is above the reference
        /// range's value. If it is disabled while selected, the range switches to the other table.
        /// For pins (isPin true) the optional table is OKY2 with OKY1 as fallback, and for matrix
        /// ranges the roles are swapped. The List indexer needs the key to be present.
        /// </summary>
        private static void ResetSentenceType(
            RuleOption_SentenceRange<int> range, int index, int sentenceCount,
            RuleOption_SentenceRange<int> okyRange, bool isPin)
        {
            var key = isPin ? StepTableType.OKY2 : StepTableType.OKY1;

            range.SentenceType.List[key].Enabled = sentenceCount - index >
                okyRange.Value;

            if (!range.SentenceType.List[key].Enabled &&
                range.SentenceType.Value == key)
            {
                range.SentenceType.Value = isPin ? StepTableType.OKY1 : StepTableType.OKY2;
            }
        }

        #endregion DataReset

        #region Option_Combination

        /// <summary>
        /// Mode switch holds only the pin chosen as its key, and only while ModeSwitch is Off.
        /// </summary>
        private static bool Is_ModeSwitch_Key(NY2Option option, PinType pinType)
        {
            return option.ModeSwitch.Value == SwitchType.Off &&
                option.ModeSwitch.Key.Value == pinType;
        }

        /// <summary>
        /// A motor-recover pin counts as used only while its switch is Off, and then only the
        /// selected output or input pin.
        /// </summary>
        private static bool Is_MotorRecover1_OutputPin_Key(NY2Option option, PinType pinType)
        {
            return option.MotorRecover1.Value == SwitchType.Off && option.MotorRecover1.OutputPin.Value == pinType;
        }

        private static bool Is_MotorRecover2_OutputPin_Key(NY2Option option, PinType pinType)
        {
            return option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.OutputPin.Value == pinType;
        }

        private static bool Is_MotorRecover1_InputPin_Key(NY2Option option, PinType pinType)
        {
            return option.MotorRecover1.Value == SwitchType.Off &&
                option.MotorRecover1.InputPin.Value == pinType;
        }

        private static bool Is_MotorRecover2_InputPin_Key(NY2Option option, PinType pinType)
        {
            return option.MotorRecover2.Value == SwitchType.Off && option.MotorRecover2.InputPin.Value == pinType;
        }

        /// <summary>
        /// True for any pin used by another feature. The motor-recover pins themselves are not
        /// tested, so one switch's pins stay eligible for the other switch.
        /// </summary>
        private static bool Is_MotorRecover_Excluded(NY2Option option, PinType pinType)
        {
            return Is_AlarmSnooze_Key(option, pinType) ||
                Is_ModeSwitch_Key(option, pinType) ||
                Is_ToggleOnOff_Key(option, pinType) ||
                Is_ToggleOnOff_2nd_Key(option, pinType) ||
                Is_EdgeLoop_Key(option, pinType) ||
                Is_EdgeLoop_2nd_Key(option, pinType) ||
                Is_VoiceSelect_Key(option, pinType) ||
                Is_VoiceSelect_2nd_Key(option, pinType) ||
                Is_LevelSequential_Key(option, pinType) ||
                Is_LevelSequential_2nd_Key(option, pinType) ||
                Is_MatrixCombination(option, pinType) ||
                option.InternalFeedback.Value == SwitchType.Off ||
                option.InternalFeedback_2nd.Value == SwitchType.Off;
        }

        /// <summary>
        /// Alarm snooze holds its selected key while AlarmSnooze is Off.
        /// </summary>
        private static bool Is_AlarmSnooze_Key(NY2Option option, PinType pinType)
        {
            return option.AlarmSnooze.Value == SwitchType.Off &&
                option.AlarmSnooze.Key.Value == pinType;
        }

        /// <summary>
        /// Voice select has no key selector: while Off the first switch always holds A and C, and
        /// the second F and B.
        /// </summary>
        private static bool Is_VoiceSelect_Key(NY2Option option, PinType pinType)
        {
            return option.VoiceSelect.Value == SwitchType.Off && (pinType == PinType.A || pinType == PinType.C);
        }

        private static bool Is_VoiceSelect_2nd_Key(NY2Option option, PinType pinType)
        {
            return option.VoiceSelect_2nd.Value == SwitchType.Off && (pinType == PinType.F || pinType == PinType.B);
        }

        /// <summary>
        /// Level sequential also has fixed pins: A for the first switch and F for the second.
        /// </summary>
        private static bool Is_LevelSequential_Key(NY2Option option, PinType pinType)
        {
            return option.LevelSequential.Value == SwitchType.Off && pinType == PinType.A;
        }

        private static bool Is_LevelSequential_2nd_Key(NY2Option option, PinType pinType)
        {
            return option.LevelSequential_2nd.Value == SwitchType.Off && pinType == PinType.F;
        }

        /// <summary>
        /// Edge loop and toggle share ToggleOnOff.Key, so whichever of them is Off holds the same
        /// selected pin.
        /// </summary>
        private static bool Is_EdgeLoop_Key(NY2Option option, PinType pinType)
        {
            return option.EdgeLoop.Value == SwitchType.Off && option.ToggleOnOff.Key.Value == pinType;
        }

        private static bool Is_EdgeLoop_2nd_Key(NY2Option option, PinType pinType)
        {
            return option.EdgeLoop_2nd.Value == SwitchType.Off && option.ToggleOnOff_2nd.Key.Value == pinType;
        }

        private static bool Is_ToggleOnOff_Key(NY2Option option, PinType pinType)
        {
            return option.ToggleOnOff.Value == SwitchType.Off && option.ToggleOnOff.Key.Value == pinType;
        }

        private static bool Is_ToggleOnOff_2nd_Key(NY2Option option, PinType pinType)
        {
            return option.ToggleOnOff_2nd.Value == SwitchType.Off && option.ToggleOnOff_2nd.Key.Value == pinType;
        }

        /// <summary>
        /// While LoopEnd is Off this matches every pin except A, and the second version every pin
        /// except F. Only the toggle key rules use them, to hold each key at A or F.
        /// </summary>
        private static bool Is_LoopEnd(NY2Option option, PinType pinType)
        {
            return option.LoopEnd.Value == SwitchType.Off && pinType != PinType.A;
        }

        private static bool Is_LoopEnd_2nd(NY2Option option, PinType pinType)
        {
            return option.LoopEnd_2nd.Value == SwitchType.Off && pinType != PinType.F;
        }

        /// <summary>
        /// isSelectKey true tests the selected feedback key; false tests the fixed pin C, whatever
        /// the key. Both forms return false while InternalFeedback is On. Example: Off with key D
        /// gives true for D with isSelectKey true, and false for D with isSelectKey false.
        /// </summary>
        private static bool Is_InternalFeedback_Key(NY2Option option, PinType pinType, bool isSelectKey = true)
        {
            if (option.InternalFeedback.Value == SwitchType.Off)
            {
                if (!isSelectKey)
                {
                    return pinType == PinType.C;
                }
                else
                {
                    return option.InternalFeedback.Key.Value == pinType;
                }
            }

            return false;
        }

        /// <summary>
        /// Same test for the second switch, with E as the fixed pin.
        /// </summary>
        private static bool Is_InternalFeedback_2nd_Key(NY2Option option, PinType pinType, bool isSelectKey = true)
        {
            if (option.InternalFeedback_2nd.Value == SwitchType.Off)
            {
                if (!isSelectKey)
                {
                    return pinType == PinType.E;
                }
                else
                {
                    return option.InternalFeedback_2nd.Key.Value == pinType;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the pin has any matrix role in the current mode.
        /// </summary>
        private static bool Is_MatrixCombination(NY2Option option, PinType pinType)
        {
            return Is_MatrixCombination_OKY(option, pinType) ||
                Is_MatrixCombination_IO1(option, pinType) ||
                Is_MatrixCombination_IO2(option, pinType) ||
                Is_MatrixCombination_IO3(option, pinType) ||
                Is_MatrixCombination_IO4(option, pinType);
        }

        /// <summary>
        /// Any matrix mode other than Off puts A and F into the matrix. The numbered modes then add
        /// B (IO1), C (IO2), D (IO3) and E (IO4), matching the pin arrays in
        /// OPTION_MatrixCombination_Rule.
        /// </summary>
        private static bool Is_MatrixCombination_OKY(NY2Option option, PinType pinType)
        {
            return option.MatrixCombination.Value != MatrixCombinationType.Off &&
                (pinType == PinType.A || pinType == PinType.F);
        }

        /// <summary>
        /// B joins in Mode5, Mode6, Mode9 and Mode10.
        /// </summary>
        private static bool Is_MatrixCombination_IO1(NY2Option option, PinType pinType)
        {
            return (option.MatrixCombination.Value == MatrixCombinationType.Mode5 ||
                    option.MatrixCombination.Value == MatrixCombinationType.Mode6 ||
                    option.MatrixCombination.Value == MatrixCombinationType.Mode9 ||
                    option.MatrixCombination.Value == MatrixCombinationType.Mode10) &&
                    pinType == PinType.B;
        }

        /// <summary>
        /// C joins only in Mode9 and Mode10.
        /// </summary>
        private static bool Is_MatrixCombination_IO2(NY2Option option, PinType pinType)
        {
            return (option.MatrixCombination.Value == MatrixCombinationType.Mode9 ||
                    option.MatrixCombination.Value == MatrixCombinationType.Mode10) &&
                    pinType == PinType.C;
        }

        /// <summary>
        /// D joins in every matrix mode. This helper and the next are internal, so other types in
        /// the assembly can call them.
        /// </summary>
        internal static bool Is_MatrixCombination_IO3(NY2Option option, PinType pinType)
        {
            return option.MatrixCombination.Value != MatrixCombinationType.Off &&
                    pinType == PinType.D;
        }

        /// <summary>
        /// E joins in Mode2, Mode6 and Mode10.
        /// </summary>
        internal static bool Is_MatrixCombination_IO4(NY2Option option, PinType pinType)
        {
            return (option.MatrixCombination.Value == MatrixCombinationType.Mode2 ||
                    option.MatrixCombination.Value == MatrixCombinationType.Mode6 ||
                    option.MatrixCombination.Value == MatrixCombinationType.Mode10) &&
                    pinType == PinType.E;
        }

        /// <summary>
        /// Only D and E count, and only when they are the selected second feedback key.
        /// OPTION_MatrixCombination_Rule uses this to drop modes that need that pin.
        /// </summary>
        private static bool Is_InternalFeedback_2nd(NY2Option option, PinType pinType)
        {
            return option.InternalFeedback_2nd.Value == SwitchType.Off &&
                option.InternalFeedback_2nd.Key.Value == pinType &&
                (pinType == PinType.D || pinType == PinType.E);
        }

        #endregion Option_Combination

        #region PowerOnLoop

        /// <summary>
        /// PowerOnLoop follows PowerOnPlay: it is editable only while PowerOnPlay is Off and is
        /// reset to On otherwise.
        /// </summary>
        public static void OPTION_PowerOnLoop_Rule(NY2Option option)
        {
            option.PowerOnLoop.Enabled =
                option.PowerOnPlay.Value == SwitchType.Off;

            if (!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType.On;
            }
        }

        #endregion PowerOnLoop

        #region AlarmSnooze

        /// <summary>
        /// AlarmSnooze can be switched only while PowerOnPlay is On and at least one alarm-snooze
        /// key candidate is free of mode switch, toggle, edge loop, motor recover and matrix roles.
        /// </summary>
        public static void OPTION_AlarmSnooze_Rule(QToneProject project, NY2Option option)
        {
            var pinTypes = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.AlarmSnoozeKey);

            var list = new List<PinType>(pinTypes);

            foreach (var item in pinTypes)
            {
                if (Is_ModeSwitch_Key(option, item) ||
                    Is_ToggleOnOff_Key(option, item) ||
                    Is_ToggleOnOff_2nd_Key(option, item) ||
                    Is_EdgeLoop_Key(option, item) ||
                    Is_EdgeLoop_2nd_Key(option, item) ||
                    Is_MotorRecover1_InputPin_Key(option, item) ||
                    Is_MotorRecover2_InputPin_Key(option, item) ||
                    Is_MotorRecover1_OutputPin_Key(option, item) ||
                    Is_MotorRecover2_OutputPin_Key(option, item) ||
                    Is_MatrixCombination(option, item))
                {
                    list.Remove(item);
                }
            }

            option.AlarmSnooze.Enabled = option.PowerOnPlay.Value == SwitchType.On
                && list.Count != 0;

            if (!option.AlarmSnooze.Enabled)
            {
                option.AlarmSnooze.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Rebuilds and re-selects the alarm-snooze key list when the key is editable, and
        /// otherwise sets the key to B. As in the other key rules, the selection repair sits inside
        /// the per-item loop.
        /// </summary>
        public static void OPTION_AlarmSnooze_Key_Rule(QToneProject project, NY2Option option)
        {
            option.AlarmSnooze.Key.Enabled = option.AlarmSnooze.Value == SwitchType.Off;

            if (option.AlarmSnooze.Key.Enabled)
            {
                bool isInList = option.AlarmSnooze.Key.List.ContainsKey(option.AlarmSnooze.Key.Value);
                var pinTypes = OptionFactory.GetList<PinType>(
                                    project.Chip.ICSeries,
                                    ItemType.AlarmSnoozeKey);
                var list = new List<PinType>(pinTypes);


                foreach (var item in pinTypes)
                {
                    if (Is_ModeSwitch_Key(option, item) ||
                        Is_ToggleOnOff_Key(option, item) ||
                        Is_ToggleOnOff_2nd_Key(option, item) ||
                        Is_EdgeLoop_Key(option, item) ||
                        Is_EdgeLoop_2nd_Key(option, item) ||
                        Is_MotorRecover1_InputPin_Key(option, item) ||
                        Is_MotorRecover2_InputPin_Key(option, item) ||
                        Is_MotorRecover1_OutputPin_Key(option, item) ||
                        Is_MotorRecover2_OutputPin_Key(option, item) ||
                        Is_MatrixCombination(option, item))
                    {
                        list.Remove(item);
                    }
                }

                int count = option.AlarmSnooze.List.Count;

                foreach (var item in pinTypes)
                {
                    if (list.Contains(item) && !option.AlarmSnooze.Key.List.ContainsKey(item))
                    {
                        option.AlarmSnooze.Key.List[item] =
                            new BaseOption<PinType>(item, true, project.Chip.ICSeries);
                    }

                    if (!list.Contains(item) && option.AlarmSnooze.Key.List.ContainsKey(item))
                    {
                        option.AlarmSnooze.Key.List.Remove(item);
                    }

                    option.AlarmSnooze.Key.List.IoPinSort(
                        OptionFactory.GetList<PinType>(
                            project.Chip.ICSeries,
                            ItemType.AlarmSnoozeKey));

                    if (list.Count != 0)
                    {
                        if (!list.Contains(option.AlarmSnooze.Key.Value))
                        {
                            option.AlarmSnooze.Key.Value = list[0];
                        }
                        else
                        {
                            if ((count == 0 && option.AlarmSnooze.Key.List.Count != 0) || !isInList)
                            {
                                option.AlarmSnooze.Key.OnPropertyChanged("Value");
                            }
                        }
                    }
                }
            }
            else
            {
                option.AlarmSnooze.Key.Value = PinType.B;
            }
        }

        /// <summary>
        /// AlarmLoop is editable only while AlarmSnooze is Off with B as its key. The key rule's
        /// fallback to B happens only while AlarmSnooze is On, when this test is false anyway.
        /// </summary>
        public static void OPTION_AlarmLoop_Rule(NY2Option option)
        {
            option.AlarmLoop.Enabled = Is_AlarmSnooze_Key(option, PinType.B);

            if (!option.AlarmLoop.Enabled)
            {
                option.AlarmLoop.Value = SwitchType.On;
            }
        }

        #endregion AlarmSnooze,

        #region ModeSwitch

        /// <summary>
        /// Mode switch is editable while any mode-switch input candidate is free of alarm snooze,
        /// toggle, edge loop, voice select, motor recover, matrix roles and the fixed feedback pins
        /// C and E (isSelectKey false). No other option setting gates it.
        /// </summary>
        public static void OPTION_ModeSwitch_Rule(QToneProject project, NY2Option option)
        {
            var pinTypes = OptionFactory.GetList<PinType>(
                                project.Chip.ICSeries,
                                ItemType.ModeSwitchInput);

            var list = new List<PinType>(pinTypes);

            foreach (var item in pinTypes)
            {
                if (Is_AlarmSnooze_Key(option, item) ||
                    Is_ToggleOnOff_Key(option, item) ||
                    Is_ToggleOnOff_2nd_Key(option, item) ||
                    Is_EdgeLoop_Key(option, item) ||
                    Is_EdgeLoop_2nd_Key(option, item) ||
                    Is_VoiceSelect_Key(option, item) ||
                    Is_VoiceSelect_2nd_Key(option, item) ||
                    Is_MotorRecover1_InputPin_Key(option, item) ||
                    Is_MotorRecover2_InputPin_Key(option, item) ||
                    Is_MotorRecover1_OutputPin_Key(option, item) ||
                    Is_MotorRecover2_OutputPin_Key(option, item) ||
                    Is_MatrixCombination(option, item) ||
                    Is_InternalFeedback_Key(option, item, false) ||
                    Is_InternalFeedback_2nd_Key(option, item, false))
                {
                    list.Remove(item);
                }
            }

            option.ModeSwitch.Enabled = list.Count != 0;

            if (!option.ModeSwitch.Enabled)
            {
                option.ModeSwitch.Value = SwitchType.On;
            }
        }

        /// <summary>
        /// Uses the same list rebuild as the other key rules, and a disabled key falls back to C.
        /// OPTION_InternalFeedback_Rule checks whether C is the mode-switch key, but the fallback
        /// never matches there, because ModeSwitch is On at that point.
        /// </summary>
        public static void OPTION_ModeSwitch_Key_Rule(QToneProject project, NY2Option option)
        {
            option.ModeSwitch.Key.Enabled = option.ModeSwitch.Value == SwitchType.Off;

            if (option.ModeSwitch.Key.Enabled)
            {
                bool isInList = option.ModeSwitch.Key.List.ContainsKey(option.ModeSwitch.Key.Value);
                var pinTypes = OptionFactory.GetList<PinType>(
                                    project.Chip.ICSeries,
                                    ItemType.ModeSwitchInput);
                var list = new List<PinType>(pinTypes);

                foreach (var item in pinTypes)
                {
                    if (Is_AlarmSnooze_Key(option, item) ||
                        Is_ToggleOnOff_Key(option, item) ||
                        Is_ToggleOnOff_2nd_Key(option, item) ||
                        Is_EdgeLoop_Key(option, item) ||
                        Is_EdgeLoop_2nd_Key(option, item) ||
                        Is_VoiceSelect_Key(option, item) ||
                        Is_VoiceSelect_2nd_Key(option, item) ||
                        Is_MotorRecover1_InputPin_Key(option, item) ||
                        Is_MotorRecover2_InputPin_Key(option, item) ||
                        Is_MotorRecover1_OutputPin_Key(option, item) ||
                        Is_MotorRecover2_OutputPin_Key(option, item) ||
                        Is_MatrixCombination(option, item) ||
                        Is_InternalFeedback_Key(option, item, false) ||
                        Is_InternalFeedback_2nd_Key(option, item, false))
                    {
                        list.Remove(item);
                    }
                }

                int count = option.ModeSwitch.Key.List.Count;

                foreach (var item in pinTypes)
                {
                    if (list.Contains(item) && !option.ModeSwitch.Key.List.ContainsKey(item))
                    {
                        option.ModeSwitch.Key.List[item] =
                            new BaseOption<PinType>(item, true, project.Chip.ICSeries);
                    }

                    if (!list.Contains(item) && option.ModeSwitch.Key.List.ContainsKey(item))
                    {
                        option.ModeSwitch.Key.List.Remove(item);
                    }

                    option.ModeSwitch.Key.List.IoPinSort(
                        OptionFactory.GetList<PinType>(
                            project.Chip.ICSeries,
                            ItemType.ModeSwitchInput));

                    if (list.Count != 0)
                    {
                        if (!list.Contains(option.ModeSwitch.Key.Value))
                        {
                            option.ModeSwitch.Key.Value = list[0];
                        }
                        else
                        {
                            if ((count == 0 && option.ModeSwitch.Key.List.Count != 0) || !isInList)
                            {
                                option.ModeSwitch.Key.OnPropertyChanged("Value");
                            }
                        }
                    }
                }
            }
            else
            {
                option.ModeSwitch.Key.Value = PinType.C;
            }
        }

        /// <summary>
        /// Needs both ModeSwitch and PowerOnPlay Off, and is forced On otherwise.
        /// </summary>
        public static void OPTION_POPModeSwitch_Rule(NY2Option option)
        {
            option.POPModeSwitch.Enabled =
                option.ModeSwitch.Value == SwitchType.Off &&
                option.PowerOnPlay.Value == SwitchType.Off;

            if (!option.POPModeSwitch.Enabled)
            {
                option.POPModeSwitch.Value = SwitchType.On;
            }
        }

        #endregion ModeSwitch

        #region MatrixCombination

        /// <summary>
        /// Works out which matrix modes can be offered. A mode is dropped when any pin it uses is
        /// held by alarm snooze, mode switch, voice select, motor recover or the second feedback
        /// key on D or E. Toggle and edge-loop keys then drop whole groups of modes through
        /// exceptList.
        /// </summary>
        public static void OPTION_MatrixCombination_Rule(QToneProject project, NY2Option option)
        {
            var items = OptionFactory.GetList<MatrixCombinationType>(
                project.Chip.ICSeries,
                ItemType.MatrixCombination);

            var list = new List<MatrixCombinationType>(items);

            foreach (var item in items)
            {
                // Items not covered by the switch keep an empty pin array. Any on an empty array
                // is false, so this test never removes them.
                var pinTypes = new PinType[0];

                switch (item)
                {
                    case MatrixCombinationType.Mode1:
                        pinTypes = new[] { PinType.A, PinType.F, PinType.D };
                        break;
                    case MatrixCombinationType.Mode2:
                        pinTypes = new[] { PinType.A, PinType.F, PinType.D, PinType.E };
                        break;
                    case MatrixCombinationType.Mode5:
                        pinTypes = new[] { PinType.A, PinType.F, PinType.B, PinType.D };
                        break;
                    case MatrixCombinationType.Mode6:
                        pinTypes = new[] { PinType.A, PinType.F, PinType.B, PinType.D, PinType.E };
                        break;
                    case MatrixCombinationType.Mode9:
                        pinTypes = new[] { PinType.A, PinType.F, PinType.B, PinType.C, PinType.D };
                        break;
                    case MatrixCombinationType.Mode10:
                        pinTypes = new[] { PinType.A, PinType.F, PinType.B, PinType.C, PinType.D, PinType.E };
                        break;
                }

                if (pinTypes.Any(pinType => Is_AlarmSnooze_Key(option, pinType) ||
                        Is_ModeSwitch_Key(option, pinType) ||
                        Is_VoiceSelect_Key(option, pinType) ||
                        Is_VoiceSelect_2nd_Key(option, pinType) ||
                        Is_MotorRecover1_InputPin_Key(option, pinType) ||
                        Is_MotorRecover2_InputPin_Key(option, pinType) ||
                        Is_MotorRecover1_OutputPin_Key(option, pinType) ||
                        Is_MotorRecover2_OutputPin_Key(option, pinType) ||
                        Is_InternalFeedback_2nd(option, pinType)))
                {
                    list.Remove(item);
                }
            }

            var exceptList = new List<MatrixCombinationType>();

            // Each matching block replaces exceptList instead of adding to it, so when several
            // blocks match, the last one decides which modes are removed.
            if (Is_ToggleOnOff_Key(option, PinType.C) ||
                Is_ToggleOnOff_Key(option, PinType.D) ||
                Is_EdgeLoop_Key(option, PinType.C) ||
                Is_EdgeLoop_Key(option, PinType.D) ||
                Is_ToggleOnOff_2nd_Key(option, PinType.D) ||
                Is_ToggleOnOff_2nd_Key(option, PinType.E) ||
                Is_EdgeLoop_2nd_Key(option, PinType.D) ||
                Is_EdgeLoop_2nd_Key(option, PinType.E))
            {
                exceptList = new List<MatrixCombinationType>()
                {
                    MatrixCombinationType.Mode1,
                    MatrixCombinationType.Mode2,
                    MatrixCombinationType.Mode5,
                    MatrixCombinationType.Mode6,
                    MatrixCombinationType.Mode9,
                    MatrixCombinationType.Mode10
                };
            }

            if (Is_ToggleOnOff_Key(option, PinType.B) ||
                Is_EdgeLoop_Key(option, PinType.B))
            {
                exceptList = new List<MatrixCombinationType>()
                {
                    MatrixCombinationType.Mode1,
                    MatrixCombinationType.Mode2
                };
            }

            if (Is_ToggleOnOff_2nd_Key(option, PinType.C) ||
                Is_EdgeLoop_2nd_Key(option, PinType.C))
            {
                exceptList = new List<MatrixCombinationType>()
                {
                    MatrixCombinationType.Mode1,
                    MatrixCombinationType.Mode2,
                    MatrixCombinationType.Mode5,
                    MatrixCombinationType.Mode6
                };
            }

            foreach (var item in exceptList)
            {
                list.Remove(item);
            }

            // More than one remaining entry is needed to enable the selector. If one or none
            // remains, the entries' flags are left as they are and the value is forced to Off
            // below.
            option.MatrixCombination.Enabled = list.Count > 1;

            if (list.Count > 1)
            {
                // When some modes were removed, each entry's Enabled follows membership, and a
                // selected mode that lost its entry falls back to Off. The List indexer needs the
                // current value to be one of its keys. When nothing was removed, every entry is
                // enabled again.
                if (list.Count != items.Length)
                {
                    foreach (var item in option.MatrixCombination.List)
                    {
                        item.Value.Enabled = list.Contains(item.Key);
                    }

                    if (!option.MatrixCombination.List[option.MatrixCombination.Value].Enabled)
                    {
                        option.MatrixCombination.Value = MatrixCombinationType.Off;
                    }
                }
                else
                {
                    foreach (var item in option.MatrixCombination.List)
                    {
                        item.Value.Enabled = true;
                    }
                }
            }

            if (!option.MatrixCombination.Enabled)
            {
                option.MatrixCombination.Value = MatrixCombinationType.Off;
            }
        }

        #endregion MatrixCombination

        #region 輸出訊號

        /// <summary>
        /// OutputSignalEnabled holds for output pins outside the IO3 and IO4 matrix roles.
        /// OutputSignalEnabled2 extends it to C while InternalFeedback is Off and to E while
        /// InternalFeedback_2nd is Off, using the fixed pins, not the selected keys.
        /// </summary>
        public static void OutputSignal_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputSignalEnabled =
                pin.IO.Value == PinIoModeType.Output &&
                !Is_MatrixCombination_IO3(option, pin.PinType) &&
                !Is_MatrixCombination_IO4(option, pin.PinType);

            pin.OutputSignalEnabled2 =
                pin.OutputSignalEnabled ||
                    (option.InternalFeedback.Value == SwitchType.Off && pin.PinType == PinType.C) ||
                    (option.InternalFeedback_2nd.Value == SwitchType.Off && pin.PinType == PinType.E);
        }

        #endregion 輸出訊號

        #region Option.Pin1 Pin2 Rule

        /// <summary>
        /// Input type is editable only on input pins that are not motor-recover pins, and is
        /// otherwise reset to NomarlOpen. The motor test runs after the input test and can only
        /// clear the flag.
        /// </summary>
        public static void PIN_InputType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType.Input;

            if (Is_MotorRecover1_OutputPin_Key(option, pin.PinType) ||
                Is_MotorRecover2_OutputPin_Key(option, pin.PinType) ||
                Is_MotorRecover1_InputPin_Key(option, pin.PinType) ||
                Is_MotorRecover2_InputPin_Key(option, pin.PinType))
            {
                pin.InputOption.InputType.Enabled = false;
            }

            if (!pin.InputOption.InputType.Enabled)
            {
                pin.InputOption.InputType.Value = PinInputType.NomarlOpen;
            }
        }

        /// <summary>
        /// EL is locked on non-input pins and on pins held by level sequential, motor recover, mode
        /// switch or alarm snooze. The second input option copies the first option's flag.
        /// </summary>
        public static void PIN_TriggerMode_EL_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.TriggerMode.EL.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !Is_LevelSequential_Key(option, pin.PinType) &&
                !Is_LevelSequential_2nd_Key(option, pin.PinType) &&
                !Is_MotorRecover1_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover1_OutputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_OutputPin_Key(option, pin.PinType) &&
                !Is_ModeSwitch_Key(option, pin.PinType) &&
                !Is_AlarmSnooze_Key(option, pin.PinType);

            // One exception: a pin that is both the level-sequential pin and the edge-loop key of
            // the same group stays editable. Example: LevelSequential Off, EdgeLoop Off and toggle
            // key A make EL editable on A again.
            if (!pin.InputOption.TriggerMode.EL.Enabled &&
                ((Is_LevelSequential_Key(option, pin.PinType) && Is_EdgeLoop_Key(option, pin.PinType)) ||
                (Is_LevelSequential_2nd_Key(option, pin.PinType) && Is_EdgeLoop_2nd_Key(option, pin.PinType))))
            {
                pin.InputOption.TriggerMode.EL.Enabled = true;
            }

            pin.InputOption_2nd.TriggerMode.EL.Enabled = pin.InputOption.TriggerMode.EL.Enabled;

            if (!pin.InputOption.TriggerMode.EL.Enabled)
            {
                // On both input options, mode-switch pins are locked to EL and all other locked
                // pins to UH.
                pin.InputOption.TriggerMode.EL.Value = Is_ModeSwitch_Key(option, pin.PinType) ?
                    PinTriggerMode1.EL : PinTriggerMode1.UH;
            }

            if (!pin.InputOption_2nd.TriggerMode.EL.Enabled)
            {
                pin.InputOption_2nd.TriggerMode.EL.Value = Is_ModeSwitch_Key(option, pin.PinType) ?
                    PinTriggerMode1.EL : PinTriggerMode1.UH;
            }
        }

        /// <summary>
        /// UH is locked for the same pins as EL except level sequential, which it does not test,
        /// plus the selected feedback keys and the toggle and edge-loop keys. Locked pins fall back
        /// to Unhold on both input options.
        /// </summary>
        public static void PIN_TriggerMode_UH_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.TriggerMode.UH.Enabled =
                pin.IO.Value == PinIoModeType.Input &&
                !Is_InternalFeedback_Key(option, pin.PinType) &&
                !Is_InternalFeedback_2nd_Key(option, pin.PinType) &&
                !Is_ToggleOnOff_Key(option, pin.PinType) &&
                !Is_ToggleOnOff_2nd_Key(option, pin.PinType) &&
                !Is_EdgeLoop_Key(option, pin.PinType) &&
                !Is_EdgeLoop_2nd_Key(option, pin.PinType) &&
                !Is_MotorRecover1_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover1_OutputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_OutputPin_Key(option, pin.PinType) &&
                !Is_ModeSwitch_Key(option, pin.PinType) &&
                !Is_AlarmSnooze_Key(option, pin.PinType);

            pin.InputOption_2nd.TriggerMode.UH.Enabled = pin.InputOption.TriggerMode.UH.Enabled;

            if (!pin.InputOption.TriggerMode.UH.Enabled)
            {
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2.Unhold;
            }

            if (!pin.InputOption_2nd.TriggerMode.UH.Enabled)
            {
                pin.InputOption_2nd.TriggerMode.UH.Value = PinTriggerMode2.Unhold;
            }
        }

        /// <summary>
        /// Computes one pin condition and applies it to both input options, each combined with its
        /// own UH value. It reads UH.Value, so a UH reset made by PIN_TriggerMode_UH_Rule only
        /// shows here if that rule ran first.
        /// </summary>
        public static void PIN_TriggerMode_IR_Rule(NY2Option option, NY2Pin pin)
        {
            bool isEnabled = pin.IO.Value == PinIoModeType.Input &&
                !Is_ToggleOnOff_Key(option, pin.PinType) &&
                !Is_ToggleOnOff_2nd_Key(option, pin.PinType) &&
                !Is_EdgeLoop_Key(option, pin.PinType) &&
                !Is_EdgeLoop_2nd_Key(option, pin.PinType) &&
                !Is_MotorRecover1_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover1_OutputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_OutputPin_Key(option, pin.PinType) &&
                !Is_ModeSwitch_Key(option, pin.PinType) &&
                !Is_AlarmSnooze_Key(option, pin.PinType);

            // RI is locked while UH is Hold, and is then Irretrigger (Retrigger otherwise).
            pin.InputOption.TriggerMode.RI.Enabled = isEnabled &&
                pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2.Hold;

            // The second input option checks its own UH value, so RI can differ between the two
            // options even though isEnabled is shared.
            pin.InputOption_2nd.TriggerMode.RI.Enabled = isEnabled &&
                pin.InputOption_2nd.TriggerMode.UH.Value != PinTriggerMode2.Hold;

            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Irretrigger;
                }
                else
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3.Retrigger;
                }
            }

            if (!pin.InputOption_2nd.TriggerMode.RI.Enabled)
            {
                if (pin.InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.Hold)
                {
                    pin.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.Irretrigger;
                }
                else
                {
                    pin.InputOption_2nd.TriggerMode.RI.Value = PinTriggerMode3.Retrigger;
                }
            }
        }

        /// <summary>
        /// Debounce is editable only on input pins that are neither motor-recover pins nor the
        /// mode-switch key. The second option copies this flag, and both fall back to DeBounce.
        /// </summary>
        public static void PIN_Debounce_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.Debounce.Enabled = pin.IO.Value == PinIoModeType.Input;

            if (Is_MotorRecover1_OutputPin_Key(option, pin.PinType) ||
                Is_MotorRecover2_OutputPin_Key(option, pin.PinType) ||
                Is_MotorRecover1_InputPin_Key(option, pin.PinType) ||
                Is_MotorRecover2_InputPin_Key(option, pin.PinType) ||
                Is_ModeSwitch_Key(option, pin.PinType))
            {
                pin.InputOption.Debounce.Enabled = false;
            }

            pin.InputOption_2nd.Debounce.Enabled = pin.InputOption.Debounce.Enabled;

            if (!pin.InputOption.Debounce.Enabled)
            {
                pin.InputOption.Debounce.Value = DebounceType.DeBounce;
            }

            if (!pin.InputOption_2nd.Debounce.Enabled)
            {
                pin.InputOption_2nd.Debounce.Value = DebounceType.DeBounce;
            }
        }

        /// <summary>
        /// Output type is editable on output pins outside motor recover, the IO3 and IO4 matrix
        /// roles and the fixed feedback pins C and E.
        /// </summary>
        public static void PIN_OutputType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputOption.OutputType.Enabled =
                pin.IO.Value == PinIoModeType.Output &&
                !Is_MotorRecover1_OutputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_OutputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover1_InputPin_Key(option, pin.PinType) &&
                !Is_MotorRecover2_InputPin_Key(option, pin.PinType) &&

                //矩陣組合
                !Is_MatrixCombination_IO3(option, pin.PinType) &&
                !Is_MatrixCombination_IO4(option, pin.PinType) &&

                //Motor内反饋
                !Is_InternalFeedback_Key(option, pin.PinType, false) &&
                !Is_InternalFeedback_2nd_Key(option, pin.PinType, false);

            if (!pin.OutputOption.OutputType.Enabled)
            {
                // Locked pins become Signal_Motor only for C or E while their feedback switch is
                // Off, and Signal_Normal otherwise. Example: with InternalFeedback Off, C is
                // locked as Signal_Motor; with it On, a locked C gets Signal_Normal.
                pin.OutputOption.OutputType.Value =
                    (option.InternalFeedback.Value == SwitchType.Off && pin.PinType == PinType.C) ||
                    (option.InternalFeedback_2nd.Value == SwitchType.Off && pin.PinType == PinType.E) ?
                        PinOutputType.Signal_Motor : PinOutputType.Signal_Normal;
            }
        }

        /// <summary>
        /// Connect type is editable only on outputs whose output type is one of the listed signals,
        /// outside the IO3 and IO4 roles and the motor-recover pins. It reads OutputType.Value, so
        /// it uses whatever PIN_OutputType_Rule last set.
        /// </summary>
        public static void PIN_ConnectedType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputOption.ConnectType.Enabled =
                pin.IO.Value == PinIoModeType.Output &&
                (pin.OutputOption.OutputType.Value == PinOutputType.Signal_AlarmSnooze ||
                pin.OutputOption.OutputType.Value == PinOutputType.Signal_AlarmEnd ||
                pin.OutputOption.OutputType.Value == PinOutputType.Signal_PowerOnPlay ||
                pin.OutputOption.OutputType.Value == PinOutputType.Signal_PowerOnPlayEnd ||
                pin.OutputOption.OutputType.Value == PinOutputType.Signal_BigLoop ||
                pin.OutputOption.OutputType.Value == PinOutputType.Signal_BigLoopEnd ||
                pin.OutputOption.OutputType.Value == PinOutputType.System_PowerOn ||
                pin.OutputOption.OutputType.Value == PinOutputType.Signal_Normal) &&
                !Is_MatrixCombination_IO3(option, pin.PinType) &&
                !Is_MatrixCombination_IO4(option, pin.PinType);

            //特殊規則
            if (Is_MotorRecover1_OutputPin_Key(option, pin.PinType) ||
                Is_MotorRecover2_OutputPin_Key(option, pin.PinType) ||
                Is_MotorRecover1_InputPin_Key(option, pin.PinType) ||
                Is_MotorRecover2_InputPin_Key(option, pin.PinType))
            {
                pin.OutputOption.ConnectType.Enabled = false;
            }

            // Pull_low is offered for every output type except System_PowerOn and Signal_Normal.
            // This entry flag is set whether or not the selector itself is editable.
            pin.OutputOption.ConnectType.List[ConnectType.Pull_low].Enabled =
                pin.OutputOption.OutputType.Value != PinOutputType.System_PowerOn &&
                pin.OutputOption.OutputType.Value != PinOutputType.Signal_Normal;

            // A locked selector becomes Pull_low for Signal_Motor or None outputs and for pin C
            // when it is an input, and Open_Drain otherwise. Example: a motor-recover output pin,
            // whose output type was forced to Signal_Normal, gets Open_Drain.
            if (!pin.OutputOption.ConnectType.Enabled)
            {
                //設為Pull low
                if (pin.OutputOption.OutputType.Value == PinOutputType.Signal_Motor ||
                    pin.OutputOption.OutputType.Value == PinOutputType.None ||
                    (pin.IO.Value == PinIoModeType.Input && pin.PinType==PinType.C))
                {
                    pin.OutputOption.ConnectType.Value = ConnectType.Pull_low;
                }
                else
                {
                    pin.OutputOption.ConnectType.Value = ConnectType.Open_Drain;
                }
            }
            else
            {
                // An editable selector that still holds Pull_low after that entry was disabled
                // moves to Open_Drain. Example: changing a pin's output type to Signal_Normal
                // moves its Pull_low to Open_Drain.
                if (!pin.OutputOption.ConnectType.List[ConnectType.Pull_low].Enabled &&
                    pin.OutputOption.ConnectType.Value == ConnectType.Pull_low)
                {
                    pin.OutputOption.ConnectType.Value = ConnectType.Open_Drain;
                }
            }
        }

        #endregion Option.Pin1 Pin2 Rule
    }
}
