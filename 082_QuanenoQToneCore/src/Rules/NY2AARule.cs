/*
 * Keeps an NY2 option set and its pins consistent. Each rule recomputes whether one setting is
 * Enabled from the current values of other settings, and when it turns a setting off it forces
 * that setting's Value to a fixed fallback. The rules read values that other rules reset:
 * AlarmSnooze, PowerOnPlay, VoiceSelect, LevelSequential, EdgeLoop and ToggleOnOff all depend on
 * one another, so the result depends on the order in which a caller runs them. The two
 * Encode_Finally methods run under the project lock after a MIDI or voice section is encoded. They
 * store the data, reload the section, recompute ROM sizes and refresh the output signals of the
 * main-table sentences that use that section.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Encode.NY3;
using System.IO;

namespace Quaneno.QTone.Core.Rules
{
    class NY2AARule
    {
        /// <summary>
        /// One shared instance for all callers; readonly fixes the reference, not the contents of
        /// the collection.
        /// </summary>
        public static readonly RomSizeCollection_NY2AA ROMS = new RomSizeCollection_NY2AA();
        /// <summary>
        /// PowerOnLoop can be edited only while PowerOnPlay is _0; otherwise it is locked at _1.
        /// </summary>
        public static void OPTION_PowerOnLoop_Rule(NY2Option option)
        {
            option.PowerOnLoop.Enabled = option.PowerOnPlay.Value == SwitchType._0;
            if (!option.PowerOnLoop.Enabled)
            {
                option.PowerOnLoop.Value = SwitchType._1;
            }
        }

        /// <summary>
        /// AlarmSnooze needs PowerOnPlay _1 and VoiceSelect _1, and P1 must be neither the
        /// ToggleOnOff key nor the EdgeLoop key. OPTION_PowerOnPlay_Rule in turn enables
        /// PowerOnPlay only while AlarmSnooze is _1, so after both rules run the two settings
        /// cannot both be _0.
        /// </summary>
        public static void OPTION_AlarmSnooze_Rule(NY2Option option)
        {
            option.AlarmSnooze.Enabled = 
                option.PowerOnPlay.Value == SwitchType._1 &&
                (Is_ToggleOnOff_Key(option, PinType.P1) == false && Is_EdgeLoop_Key(option, PinType.P1) == false) &&
                option.VoiceSelect.Value == SwitchType._1;
            if (!option.AlarmSnooze.Enabled)
            {
                option.AlarmSnooze.Value = SwitchType._1;
            }
        }
        /// <summary>
        /// LevelSequential and VoiceSelect gate each other: each can be edited only while the other
        /// is _1, and each falls back to _1.
        /// </summary>
        public static void OPTION_LevelSequential_Rule(NY2Option option)
        {
            option.LevelSequential.Enabled = option.VoiceSelect.Value == SwitchType._1;
            if (!option.LevelSequential.Enabled)
            {
                option.LevelSequential.Value = SwitchType._1;
            }
        }
        public static void OPTION_PowerOnPlay_Rule(NY2Option option)
        {
            option.PowerOnPlay.Enabled = option.AlarmSnooze.Value == SwitchType._1;
            if (!option.PowerOnPlay.Enabled)
            {
                option.PowerOnPlay.Value = SwitchType._1;
            }
        }

        /// <summary>
        /// The first branch enables EL for pins with IO _0, except P0 while LevelSequential is _0
        /// and P1 while AlarmSnooze is _0. The second branch reads the flag's state before the
        /// call, so the result can change on a repeated call. For example, P0 with LevelSequential
        /// _0, EdgeLoop _0 and ToggleOnOff key P0 is enabled by that branch on a call where the
        /// flag was false, whatever its IO mode.
        /// </summary>
        public static void PIN_TriggerMode_EL_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.TriggerMode.EL.Enabled = 
                (pin.IO.Value == PinIoModeType._0 &&
                   ((
                   option.LevelSequential.Value != SwitchType._0 || pin.PinType != PinType.P0
                   )
                   &&
                   (option.AlarmSnooze.Value != SwitchType._0 || pin.PinType != PinType.P1)))
                ||
                (
                    !pin.InputOption.TriggerMode.EL.Enabled &&
                    option.LevelSequential.Value == SwitchType._0 &&
                    pin.PinType == PinType.P0 &&
                    option.EdgeLoop.Value == SwitchType._0 &&
                    option.ToggleOnOff.Key.Value == pin.PinType
                );
            if (!pin.InputOption.TriggerMode.EL.Enabled)
            {
                pin.InputOption.TriggerMode.EL.Value = PinTriggerMode1._1;
            }
        }
        /// <summary>
        /// UH is enabled only for pins with IO _0 that no active feature (value _0) in the table
        /// claims. For example, ToggleOnOff _0 with key P0 disables UH on P0 and resets it to _0.
        /// </summary>
        public static void PIN_TriggerMode_UH_Rule(NY2Option option, NY2Pin pin)
        {
            // Each tuple pairs a switch value with the pins it claims. EdgeLoop uses the
            // ToggleOnOff key because both features share that one key setting, as Is_EdgeLoop_Key
            // also shows. All passes only if, for every entry, the switch is not _0 or the pin is
            // not listed.
            pin.InputOption.TriggerMode.UH.Enabled =
                (pin.IO.Value == PinIoModeType._0 &&
                    new[]
                        {
                            Tuple.Create(option.InternalFeedback.Value, new[] {option.InternalFeedback.Key.Value}),
                            Tuple.Create(option.ToggleOnOff.Value, new[] {option.ToggleOnOff.Key.Value}),
                            Tuple.Create(option.EdgeLoop.Value, new[] {option.ToggleOnOff.Key.Value}),
                            Tuple.Create(option.AlarmSnooze.Value, new[] {PinType.P1})
                        }.All(item => item.Item1 != SwitchType._0 || item.Item2.All(type => type != pin.PinType))
                );
            if (!pin.InputOption.TriggerMode.UH.Enabled)
            {
                pin.InputOption.TriggerMode.UH.Value = PinTriggerMode2._0;
            }
        }
        /// <summary>
        /// The table is the same as in the UH rule but without InternalFeedback, and the pin's UH
        /// value must not be _1. Run this after PIN_TriggerMode_UH_Rule, because it reads the UH
        /// value that rule may have reset.
        /// </summary>
        public static void PIN_TriggerMode_IR_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.TriggerMode.RI.Enabled =
                (pin.IO.Value == PinIoModeType._0 &&
                    new[]
                        {
                            Tuple.Create(option.ToggleOnOff.Value, new[] {option.ToggleOnOff.Key.Value}),
                            Tuple.Create(option.EdgeLoop.Value, new[] {option.ToggleOnOff.Key.Value}),
                            Tuple.Create(option.AlarmSnooze.Value, new[] {PinType.P1})
                        }.All(item => item.Item1 != SwitchType._0 || item.Item2.All(type => type != pin.PinType))
                    &&
                    pin.InputOption.TriggerMode.UH.Value != PinTriggerMode2._1
                );
            // When disabled, RI follows UH: it becomes _1 if UH is _1, otherwise _0.
            if (!pin.InputOption.TriggerMode.RI.Enabled)
            {
                if (pin.InputOption.TriggerMode.UH.Value == PinTriggerMode2._1)
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3._1;
                }
                else
                {
                    pin.InputOption.TriggerMode.RI.Value = PinTriggerMode3._0;
                }

            }
        }
        /// <summary>
        /// InputType and Debounce apply only to pins with IO _0; other pins get the fixed fallbacks
        /// _2 and _1.
        /// </summary>
        public static void PIN_InputType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.InputType.Enabled = pin.IO.Value == PinIoModeType._0;
            if (!pin.InputOption.InputType.Enabled)
            {
                pin.InputOption.InputType.Value = PinInputType._2;
            }
        }
        public static void PIN_Debounce_Rule(NY2Option option, NY2Pin pin)
        {
            pin.InputOption.Debounce.Enabled = pin.IO.Value == PinIoModeType._0;
            if (!pin.InputOption.Debounce.Enabled)
            {
                pin.InputOption.Debounce.Value = DebounceType._1;
            }
        }

        /// <summary>
        /// OutputType is editable for IO _1 pins, except P1 while InternalFeedback is _0. Its
        /// fallback depends on InternalFeedback, so P1 under InternalFeedback _0 is locked at _2
        /// even when its IO is _1.
        /// </summary>
        public static void PIN_OutputType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputOption.OutputType.Enabled = pin.IO.Value == PinIoModeType._1 &&
                                (option.InternalFeedback.Value != SwitchType._0 || pin.PinType != PinType.P1);
            if (!pin.OutputOption.OutputType.Enabled)
            {
                pin.OutputOption.OutputType.Value = (option.InternalFeedback.Value == SwitchType._0
                                            ? PinOutputType._2
                                            : PinOutputType._1);
            }
        }

        

        /// <summary>
        /// Only the Enabled flag changes, so a disabled key keeps its last value.
        /// </summary>
        public static void OPTION_InternalFeedback_Key_Rule(NY2Option option)
        {
            option.InternalFeedback.Key.Enabled = option.InternalFeedback.Value == SwitchType._0;
        }
        /// <summary>
        /// Reads OutputType.Value, so run this after PIN_OutputType_Rule. ConnectType is editable
        /// only for IO _1 pins whose OutputType is one of _11 to _16. Otherwise it becomes _2 for
        /// OutputType _0 or _2, and _0 for every other type.
        /// </summary>
        public static void PIN_ConnectedType_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputOption.ConnectType.Enabled = pin.IO.Value == PinIoModeType._1 &&
                                            (
                                                pin.OutputOption.OutputType.Value == PinOutputType._13
                                                || pin.OutputOption.OutputType.Value == PinOutputType._14
                                                || pin.OutputOption.OutputType.Value == PinOutputType._15
                                                || pin.OutputOption.OutputType.Value == PinOutputType._16
                                                || pin.OutputOption.OutputType.Value == PinOutputType._11
                                                || pin.OutputOption.OutputType.Value == PinOutputType._12
                                            );
            if (!pin.OutputOption.ConnectType.Enabled)
            {
                if (
                    pin.OutputOption.OutputType.Value == PinOutputType._2
                    || pin.OutputOption.OutputType.Value == PinOutputType._0
                )
                {
                    pin.OutputOption.ConnectType.Value = ConnectType._2;
                }
                else
                {
                    pin.OutputOption.ConnectType.Value = ConnectType._0;
                }
            }
        }

        /// <summary>
        /// OutputSignalEnabled2 adds P1 while InternalFeedback is _0. This is the same pin and
        /// condition that the Encode_Finally methods pass as the last argument of
        /// ModifyOutputSignalList.
        /// </summary>
        public static void OutputSignal_Rule(NY2Option option, NY2Pin pin)
        {
            pin.OutputSignalEnabled = pin.IO.Value == PinIoModeType._1;

            pin.OutputSignalEnabled2 = pin.IO.Value == PinIoModeType._1 || ((option.InternalFeedback.Value == SwitchType._0) && pin.PinType == PinType.P1);
        }


        /// <summary>
        /// Holding project.Lock for the whole update means code that takes the same lock sees the
        /// section, ROM sizes and sentence signals either all before or all after the change. The
        /// byte buffers are passed as arrays made by ToArray.
        /// </summary>
        public static void Midi_Encode_Finally_Rule(QToneProject project, NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffer, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage,bool isChangePlayTempo = true)
        {
            lock (project.Lock)
            {
                section.ModifyEncodeData(evDataBuffer.ToArray(), otpDataBuffer.ToArray(), sourceData, midiTempo,
                                               playTime, alignmentAddressCount, outputSignalMessage);
                // The section is reloaded with the last write time of the file at its path, read
                // after the new data is stored.
                section.Reload(File.GetLastWriteTime(section.Path.Value));

                // The non-short-circuit & gives the same result as && for two bools. Tempo is
                // recomputed only when MidiTempo is positive and the caller has not turned
                // isChangePlayTempo off.
                if (section.MidiTempo > 0 & isChangePlayTempo)
                    section.PlayTempo.Value = GlobalRule.GetPlayTempo(project.Chip.ICSeries, section.MidiTempo);

                // The section's size is recomputed before the project total, in that order.
                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize(
                );

                // If the project option is not an NY2Option, option is null. The list refresh is
                // then skipped, but ModifyOutputSignal still runs for each pin.
                var option = project.Option as NY2Option;

                foreach (var sentence in project.Sentences[StepTableType.Main])
                {
                    if (sentence.Section.Value == section)
                    {
                        foreach (var p in sentence.OutputSignal.Keys)
                        {
                            // The last argument is true only for P1 while InternalFeedback is _0.
                            if (option != null)
                                GlobalRule.ModifyOutputSignalList(project.Chip.ICSeries,
                                    sentence, (NY2Pin)project.Pins[p],
                                    ((option.InternalFeedback.Value == SwitchType._0) && p == PinType.P1));
                            GlobalRule.ModifyOutputSignal(sentence, p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as Midi_Encode_Finally_Rule, but derives play speed from the
        /// sample rate instead of tempo from the MIDI tempo.
        /// </summary>
        public static void Voice_Encode_Finally_Rule(QToneProject project, NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
        {
            lock (project.Lock)
            {
                section.ModifyEncodeData(result);
                section.Reload(File.GetLastWriteTime(section.Path.Value));

                if (section.SampleRate > 0 & isChangePlaySpeed)
                    section.PlaySpeed.Value = GlobalRule.GetPlaySpeed(project.Chip.ICSeries, section.SampleRate);

                project.CalculateVoiceRomSize(section);
                project.CaculateTotalRomSize(
                );


                var option = project.Option as NY2Option;

                foreach (var sentence in project.Sentences[StepTableType.Main])
                {
                    // Sentences that have no section are skipped.
                    if (sentence.Section.Value != null && sentence.Section.Value == section)
                    {
                        foreach (var p in sentence.OutputSignal.Keys)
                        {
                            if (option != null)
                                GlobalRule.ModifyOutputSignalList(project.Chip.ICSeries,
                                    sentence, (NY2Pin)project.Pins[p],
                                    ((option.InternalFeedback.Value == SwitchType._0) && p == PinType.P1));
                            GlobalRule.ModifyOutputSignal(sentence, p);
                        }
                    }
                }
            }
        }
        public static void OPTION_VoiceSelect_Rule(NY2Option option)
        {
            option.VoiceSelect.Enabled = option.LevelSequential.Value == SwitchType._1 && option.AlarmSnooze.Value == SwitchType._1;
            if (!option.VoiceSelect.Enabled)
            {
                option.VoiceSelect.Value = SwitchType._1;
            }
        }

        /// <summary>
        /// The key can be chosen while ToggleOnOff or EdgeLoop is _0. The candidates are the chip's
        /// pin list minus project pins with IO _1 and minus P1 while AlarmSnooze is _0. Chip pins
        /// absent from project.Pins stay candidates, because the filter only looks at pins present
        /// there.
        /// </summary>
        public static void OPTION_Toggle_Key_Rule(QToneProject project, NY2Option option)
        {
            option.ToggleOnOff.Key.Enabled = option.ToggleOnOff.Value == SwitchType._0
                                         || option.EdgeLoop.Value == SwitchType._0;
            if (option.ToggleOnOff.Key.Enabled)
            {
                var list = OptionFactory.GetList<PinType>(project.Chip.ICSeries, ItemType.Pins);
                var tempList = new List<PinType>(list);
                var inputPinList =
                    list.Where(item => project.Pins.ContainsKey(item))
                    .Select(item => new {item = item, pin = project.Pins[item] as NY2Pin}).Where(
                        e => e.pin?.IO.Value == PinIoModeType._1 || Is_AlarmSnooze_Key(option, e.item)).Select(
                            e => e.item);
                foreach (var item in inputPinList)
                {
                    tempList.Remove(item);
                }
                // Brings the key's selectable list in line with the candidates by adding missing
                // ones and removing the rest, then sorts it into the chip's pin order.
                foreach (var item in list)
                {
                    if (tempList.Contains(item) && !option.ToggleOnOff.Key.List.ContainsKey(item))
                        option.ToggleOnOff.Key.List[item] = new BaseOption<PinType>(item, true, project.Chip.ICSeries);

                    if (!tempList.Contains(item) && option.ToggleOnOff.Key.List.ContainsKey(item))
                        option.ToggleOnOff.Key.List.Remove(item);
                }
                option.ToggleOnOff.Key.List.IoPinSort(OptionFactory.GetList<PinType>(project.Chip.ICSeries, ItemType.Pins));
                // If the current key is no longer a candidate, the first candidate in chip order
                // replaces it.
                if (!tempList.Contains(option.ToggleOnOff.Key.Value))
                {
                    option.ToggleOnOff.Key.Value = tempList[0];
                }
            }
            else
            {
                // When neither feature is _0, the key is reset to P0.
                option.ToggleOnOff.Key.Value = PinType.P0;
            }
        }

        public static void OPTION_EdgeLoop_Rule(QToneProject project, NY2Option option)
        {
            // Returns without changing anything when the project has no P0 pin or P0 is not an
            // NY2Pin.
            var p00 = project.Pins.ContainsKey(PinType.P0) ? project.Pins[PinType.P0] as NY2Pin : null;
            if (p00 == null)
            {
                return;
            }
            var list = OptionFactory.GetList<PinType>(project.Chip.ICSeries, ItemType.Pins);
            var tempList = new List<PinType>(list);
            // Builds the same candidate list as OPTION_Toggle_Key_Rule; EdgeLoop needs at least
            // one candidate.
            var inputPinList =
                list.Where(item => project.Pins.ContainsKey(item))
                .Select(item => new {item = item, pin = project.Pins[item] as NY2Pin}).Where(
                    e => e.pin?.IO.Value == PinIoModeType._1 || Is_AlarmSnooze_Key(option, e.item)).Select(
                        e => e.item);
            foreach (var item in inputPinList)
            {
                tempList.Remove(item);
            }
            // EdgeLoop also needs ToggleOnOff _1 and P0's trigger function _1. OPTION_Toggle_Rule
            // needs EdgeLoop _1, so the two cannot both stay _0.
            option.EdgeLoop.Enabled = (option.ToggleOnOff.Value == SwitchType._1 && p00.InputOption.TriggerFunction.Value == PinTriggerFunciton._1 && tempList.Count != 0);
            if (!option.EdgeLoop.Enabled)
            {
                option.EdgeLoop.Value = SwitchType._1;
            }
        }

        /// <summary>
        /// IO is locked at _0 in three cases: the shared ToggleOnOff/EdgeLoop key while either
        /// feature is _0, and P1 while AlarmSnooze or VoiceSelect is _0.
        /// </summary>
        public static void PIN_PinIOMode_Rule(NY2Option option, NY2Pin pin)
        {
            pin.IO.Enabled = (option.EdgeLoop.Value != SwitchType._0 || option.ToggleOnOff.Key.Value != pin.PinType)
                        && (option.ToggleOnOff.Value != SwitchType._0 || option.ToggleOnOff.Key.Value != pin.PinType)
                        && (option.EdgeLoop.Value != SwitchType._0 || option.ToggleOnOff.Key.Value != pin.PinType)
                        && (option.AlarmSnooze.Value != SwitchType._0 || pin.PinType != PinType.P1)
                        && (!(option.VoiceSelect.Value == SwitchType._0 && pin.PinType == PinType.P1));


            if (!pin.IO.Enabled)
            {
                pin.IO.Value = PinIoModeType._0;
            }
        }

        /// <summary>
        /// ToggleOnOff can be edited only while EdgeLoop is _1 and at least one candidate key pin
        /// exists.
        /// </summary>
        public static void OPTION_Toggle_Rule(QToneProject project, NY2Option option)
        {
            var list = OptionFactory.GetList<PinType>(project.Chip.ICSeries, ItemType.Pins);
            var tempList = new List<PinType>(list);
            var inputPinList =
                    list.Where(item => project.Pins.ContainsKey(item))
                    .Select(item => new { item = item, pin = project.Pins[item] as NY2Pin }).Where(
                        e => e.pin?.IO.Value == PinIoModeType._1 || Is_AlarmSnooze_Key(option, e.item)).Select(
                            e => e.item);
            foreach (var item in inputPinList)
            {
                tempList.Remove(item);
            }


            option.ToggleOnOff.Enabled = option.EdgeLoop.Value == SwitchType._1 && tempList.Count != 0;
            if (!option.ToggleOnOff.Enabled)
            {
                option.ToggleOnOff.Value = SwitchType._1;
            }

        }
        /// <summary>
        /// LoopOnOff is editable only while EdgeLoop is _0; otherwise it is locked at _1.
        /// </summary>
        public static void OPTION_LoopOnOff_Rule(NY2Option option)
        {
            option.LoopOnOff.Enabled = option.EdgeLoop.Value == SwitchType._0;
            if (!option.LoopOnOff.Enabled)
            {
                option.LoopOnOff.Value = SwitchType._1;
            }
        }
        /// <summary>
        /// Only P0 has this rule. Its fallback _1 is the trigger function value that
        /// OPTION_EdgeLoop_Rule requires on P0.
        /// </summary>
        public static void PIN_TriggerFunciton_Rule(NY2Option option, NY2Pin pin)
        {
            if (pin.PinType != PinType.P0)
            {
                return;
            }
            pin.InputOption.TriggerFunction.Enabled = option.EdgeLoop.Value == SwitchType._1;
            if (!pin.InputOption.TriggerFunction.Enabled)
            {
                pin.InputOption.TriggerFunction.Value = PinTriggerFunciton._1;
            }
        }
        public static void PIN_ResetOnOff_Rule(QToneProject project, NY2Option option, NY2Pin pin)
        {
            if (pin.PinType != PinType.P0)
            {
                return;
            }
            // True when no pin other than this one has IO _0.
            var inputPinNotInNext = project.Pins.All(localPin => localPin.Key == pin.PinType || localPin.Value.IO.Value != PinIoModeType._0);
            // True when another pin with IO _1 is the InternalFeedback key while InternalFeedback
            // is _0.
            var inputPinIsSourceNext = project.Pins.Any(localPin => localPin.Value.IO.Value == PinIoModeType._1 && localPin.Key != pin.PinType && option.InternalFeedback.Value == SwitchType._0 && option.InternalFeedback.Key.Value == localPin.Key);

            // Reset needs trigger function _1 and either another IO _0 pin or the feedback source.
            // For example, if only P0 has IO _0 and InternalFeedback is _1, Reset is locked at _1.
            pin.InputOption.Reset.Enabled = pin.InputOption.TriggerFunction.Value == PinTriggerFunciton._1 && (!inputPinNotInNext || inputPinIsSourceNext);
            if (!pin.InputOption.Reset.Enabled)
            {
                pin.InputOption.Reset.Value = OKYResetSwitch._1;
            }
        }
        public static void SENTENCE_POPSentences_Rule(QToneProject project, NY2Option option)
        {
            // POP sentences are available when PowerOnPlay or AlarmSnooze is _0; Jump sentences
            // need AlarmSnooze _0.
            project.Sentences.POPSentence.Enabled = option.PowerOnPlay.Value == SwitchType._0 || option.AlarmSnooze.Value == SwitchType._0;
        }
        public static void SENTENCE_JumpSentences_Rule(QToneProject project, NY2Option option)
        {
            project.Sentences.JumpSentence.Enabled = option.AlarmSnooze.Value == SwitchType._0;
        }
        public static void SENTENCE_SentenceRange_Rule(NY2Option option, NY2Pin pin)
        {
            // Range is editable for IO _0 pins and for the InternalFeedback key pin while
            // InternalFeedback is _0, but never for P1 while VoiceSelect is _0.
            pin.Range.Enabled = (pin.IO.Value == PinIoModeType._0 || (option.InternalFeedback.Value == SwitchType._0 && pin.PinType == option.InternalFeedback.Key.Value)) && (option.VoiceSelect.Value != SwitchType._0 || pin.PinType != PinType.P1);
        }
        #region Function
        /// <summary>
        /// True only for P1 while AlarmSnooze is _0. It removes P1 from the key candidate lists.
        /// </summary>
        static bool Is_AlarmSnooze_Key(NY2Option option, PinType pinType)
        {
            return option.AlarmSnooze.Value == SwitchType._0 && pinType == PinType.P1;
        }
        /// <summary>
        /// EdgeLoop has no key of its own; its key is ToggleOnOff.Key.
        /// </summary>
        static bool Is_EdgeLoop_Key(NY2Option option,PinType pinType)
        {
            return option.EdgeLoop.Value == SwitchType._0 && pinType == option.ToggleOnOff.Key.Value;
        }
        static bool Is_ToggleOnOff_Key(NY2Option option,PinType pinType)
        {
            return option.ToggleOnOff.Value == SwitchType._0 && option.ToggleOnOff.Key.Value == pinType;
        }
        #endregion
    }
}
