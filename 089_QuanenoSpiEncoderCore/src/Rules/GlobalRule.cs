/*
 * Applies option and section rules to an encoder project and its settings. Most option methods
 * follow one pattern: they fetch the allowed values for a chip series from OptionFactory, add the
 * missing entries to a ListRuleOption, prune entries that are not allowed, and sort the list with
 * a comparer that follows the factory's order. They then pick a value and enable the control only
 * when more than one choice remains. Section methods enable section groups per chip, clamp
 * alignment and padding to their maxima, reset ROM sizes, and rebuild MIDI sections from a file
 * while rebinding sentences to them by label. Several methods read a voice output or body value
 * that another method chooses, so those inputs should be settled first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QFile;
using Quaneno.Windows;
using Quaneno.Core;
using Quaneno.Audio.Midi;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.Bin.Core.Options;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// Stateless holder of static rule methods. Each method works only on the project or options
    /// passed in.
    /// </summary>
    internal class GlobalRule
    {
        /// <summary>
        /// Rebuilds the project's MIDI sections from the MIDI entries of the file at filePath and
        /// reattaches the sentences that used them. All files are parsed before anything is
        /// cleared, so a bad file leaves the existing sections untouched.
        /// </summary>
        internal static void ModifyMidiSection(SpiEncoderProject project, string filePath)
        {
            var path = filePath;
            // Passed to the reader as its analyzer flag. The file-type list restricts what the
            // reader collects to MIDI data.
            var analyzer = true;
            var functionList = new List<FileType> { FileType.Midi };

            using (var reader = new QmdFileReader(path, analyzer, functionList))
            {
                // Records each sentence's current section label, or an empty string when it has
                // none, before the MIDI list is rebuilt. The label is the only key used later to
                // find a sentence's replacement section.
                var sentenceMapping = project.Sentences.Items.ToDictionary(step => step, step => step.Section.Value != null ? step.Section.Value.Label : string.Empty);

                var parsedMidi = new List<Tuple<QmdFileData, int>>();

                // Keeps only entries that are QmdFileData and whose FileType is Midi. ToArray
                // fixes the set before any parsing starts.
                foreach (var fileData in reader.FileList.OfType<QmdFileData>().ToArray().Where(fileData => fileData.FileType == FileType.Midi))
                {
                    int totalTime;
                    // Parsing each MIDI file gives its total time. Any parse failure becomes error
                    // E0002 naming the file, and that stops the whole reload before the list is
                    // cleared.
                    try
                    {
                        // The data is parsed from memory under its name with the extension added.
                        // TotalTime is rounded with Math.Round's default to-even rule, so 1234.5
                        // becomes 1234 and 1235.5 becomes 1236.
                        totalTime = (int)Math.Round(new NormalMidiFile(new System.IO.MemoryStream(fileData.Datas), fileData.FileName.CombineExtension(fileData.FileType)).TotalTime);
                    }
                    catch
                    {
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0002, fileData.FileName));
                    }
                    parsedMidi.Add(Tuple.Create(fileData, totalTime));
                }

                // This runs only after every file has parsed. From here on, sentences still
                // reference section objects that are no longer in the list until the loop below
                // rebinds them.
                project.MidiSection.Items.Clear();
                int index = 0;
                foreach (var parsed in parsedMidi)
                {
                    // Sections are added in reader order with indices 0, 1, 2 and so on, together
                    // with their display name, rounded total time and raw bytes.
                    project.AddMidiSection(parsed.Item1.FileName.CombineExtension(parsed.Item1.FileType), parsed.Item2, parsed.Item1.Datas, index++);
                }

                foreach (var step in sentenceMapping)
                {
                    // Sentences whose section is not a MIDI section are left alone, and so are
                    // sentences with no section at all.
                    if (step.Key.Section.Value != null && step.Key.Section.Value.SectionType == SectionTypes.Midi)
                    {
                        var isFind = false;
                        // Takes the first rebuilt section whose Label equals the label recorded
                        // earlier. If two sections share a label, the earlier-indexed one wins.
                        foreach (var section in project.MidiSection.Items.Where(section => section.Label == step.Value))
                        {
                            step.Key.Section.Value = section;
                            isFind = true;
                            break;
                        }

                        if (!isFind)
                        {
                            // When no rebuilt section has the old label, the sentence loses its
                            // section instead of keeping a reference to a removed object.
                            step.Key.Section.Value = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads a user-defined section from its file, passing the write time and whether
        /// EncodeFactory supports the file. Virtual paths and files that do not exist are skipped
        /// without error.
        /// </summary>
        internal static void ReloadUserDefinedSectionData(SpiEncoderProject project, DateTime lastWriterTime, Abstract_UserDefined_Section<UserDefined_Section> section)
        {
            try
            {
                if (!section.IsVirtualPath && System.IO.File.Exists(section.Path.Value))
                {
                    section.Reload(lastWriterTime, EncodeFactory.IsSupportUserDefinedFile(section.Path.Value, true));
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Recomputes a user-defined section's data from its file. The section's RomSize is reset
        /// to 0 first in every case.
        /// </summary>
        internal static void ModifyUserDefinedSectionData<T>(SpiEncoderProject project, Abstract_UserDefined_Section<T> section) where T : Abstract_UserDefined_Section<T>
        {
            try
            {
                // This reset happens before the path check, so a virtual or missing file leaves
                // the section at size 0 rather than at a stale size.
                section.RomSize = 0;
                if (!section.IsVirtualPath && System.IO.File.Exists(section.Path.Value))
                {
                    section.ModifySectionData(EncodeFactory.IsSupportUserDefinedFile(section.Path.Value, true));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Clamps every section's Alignment down to its MaxAlignment within each enabled group:
        /// voice, MIDI, action, LED strip, voice recognition and user-defined. For example,
        /// Alignment 8 with a maximum of 4 becomes 4, while values at or below the maximum are
        /// kept. Disabled groups are not touched.
        /// </summary>
        internal static void ModifyResourceSectionAlignment(SpiEncoderProject project)
        {
            if (project.VoiceSection.Enabled)
            {
                foreach (var section in project.VoiceSection.Items.Where(section => section.Alignment.Value > section.MaxAlignment.Value))
                {
                    section.Alignment.Value = section.MaxAlignment.Value;
                }
            }

            if (project.MidiSection.Enabled)
            {
                foreach (var section in project.MidiSection.Items.Where(section => section.Alignment.Value > section.MaxAlignment.Value))
                {
                    section.Alignment.Value = section.MaxAlignment.Value;
                }
            }

            if (project.ActionSection.Enabled)
            {
                foreach (var section in project.ActionSection.Items.Where(section => section.Alignment.Value > section.MaxAlignment.Value))
                {
                    section.Alignment.Value = section.MaxAlignment.Value;
                }
            }

            if (project.LEDStripSection.Enabled)
            {
                foreach (var section in project.LEDStripSection.Items.Where(section => section.Alignment.Value > section.MaxAlignment.Value))
                {
                    section.Alignment.Value = section.MaxAlignment.Value;
                }
            }

            if (project.CyberonVoiceRecognitionSection.Enabled)
            {
                foreach (var section in project.CyberonVoiceRecognitionSection.Items.Where(section => section.Alignment.Value > section.MaxAlignment.Value))
                {
                    section.Alignment.Value = section.MaxAlignment.Value;
                }
            }

            if (project.UserDefinedSection.Enabled)
            {
                foreach (var section in project.UserDefinedSection.Items.Where(section => section.Alignment.Value > section.MaxAlignment.Value))
                {
                    section.Alignment.Value = section.MaxAlignment.Value;
                }
            }
        }

        /// <summary>
        /// Clamps Padding to MaxPadding in the same six groups, with the same rule as the alignment
        /// method. A padding of 32 with a maximum of 16 becomes 16. Groups that are not enabled
        /// keep their values.
        /// </summary>
        internal static void ModifyResourceSectionPadding(SpiEncoderProject project)
        {
            if (project.VoiceSection.Enabled)
            {
                foreach (var section in project.VoiceSection.Items.Where(section => section.Padding.Value > section.MaxPadding.Value))
                {
                    section.Padding.Value = section.MaxPadding.Value;
                }
            }

            if (project.MidiSection.Enabled)
            {
                foreach (var section in project.MidiSection.Items.Where(section => section.Padding.Value > section.MaxPadding.Value))
                {
                    section.Padding.Value = section.MaxPadding.Value;
                }
            }

            if (project.ActionSection.Enabled)
            {
                foreach (var section in project.ActionSection.Items.Where(section => section.Padding.Value > section.MaxPadding.Value))
                {
                    section.Padding.Value = section.MaxPadding.Value;
                }
            }

            if (project.LEDStripSection.Enabled)
            {
                foreach (var section in project.LEDStripSection.Items.Where(section => section.Padding.Value > section.MaxPadding.Value))
                {
                    section.Padding.Value = section.MaxPadding.Value;
                }
            }

            if (project.CyberonVoiceRecognitionSection.Enabled)
            {
                foreach (var section in project.CyberonVoiceRecognitionSection.Items.Where(section => section.Padding.Value > section.MaxPadding.Value))
                {
                    section.Padding.Value = section.MaxPadding.Value;
                }
            }

            if (project.UserDefinedSection.Enabled)
            {
                foreach (var section in project.UserDefinedSection.Items.Where(section => section.Padding.Value > section.MaxPadding.Value))
                {
                    section.Padding.Value = section.MaxPadding.Value;
                }
            }
        }

        /// <summary>
        /// Resets RomSize to 0 for every section in the enabled voice, MIDI, action,
        /// voice-recognition and user-defined groups. LED strip sections are not in this set.
        /// </summary>
        internal static void ClearRomSize(SpiEncoderProject project)
        {
            if (project.VoiceSection.Enabled)
            {
                foreach (var section in project.VoiceSection.Items)
                {
                    section.RomSize = 0;
                }
            }

            if (project.MidiSection.Enabled)
            {
                foreach (var section in project.MidiSection.Items)
                {
                    section.RomSize = 0;
                }
            }

            if (project.ActionSection.Enabled)
            {
                foreach (var section in project.ActionSection.Items)
                {
                    section.RomSize = 0;
                }
            }

            if (project.CyberonVoiceRecognitionSection.Enabled)
            {
                foreach (var section in project.CyberonVoiceRecognitionSection.Items)
                {
                    section.RomSize = 0;
                }
            }

            if (project.UserDefinedSection.Enabled)
            {
                foreach (var section in project.UserDefinedSection.Items)
                {
                    section.RomSize = 0;
                }
            }
        }

        /// <summary>
        /// Turns section groups on or off from the project's chip series. The MIDI, tone file and
        /// action groups need NY6 or NX1. User-defined sections are always on. The remaining groups
        /// are on only for NX1.
        /// </summary>
        internal static void SectionFunctionRule(SpiEncoderProject project)
        {
            project.MidiSection.Enabled = (new[] { ChipSeries.NY6, ChipSeries.NX1 }).Any((series) => project.Info.Chip.Value == series);
            project.ToneFile.Enabled = (new[] { ChipSeries.NY6, ChipSeries.NX1 }).Any((series) => project.Info.Chip.Value == series);
            project.UserDefinedSection.Enabled = true;

            project.CyberonVoiceRecognitionSection.Enabled = project.Info.Chip.Value == ChipSeries.NX1;
            project.RecordSection.Enabled = project.Info.Chip.Value == ChipSeries.NX1;
            project.VoiceTagSection.Enabled = project.Info.Chip.Value == ChipSeries.NX1;
            project.LEDStringSection.Enabled = project.Info.Chip.Value == ChipSeries.NX1;
            project.LEDStripSection.Enabled = project.Info.Chip.Value == ChipSeries.NX1;

            // Reserved sections follow the same NX1-only rule as the groups above.
            foreach (var item in project.ReservedSections)
            {
                item.Value.Enabled = project.Info.Chip.Value == ChipSeries.NX1;
            }
            project.ActionSection.Enabled = (new[] { ChipSeries.NY6, ChipSeries.NX1 }).Any((series) => project.Info.Chip.Value == series);
        }

        /// <summary>
        /// When the export list contains a WithoutBinFile entry, that entry is made selectable.
        /// Lists without the entry are left unchanged.
        /// </summary>
        public static void ModifyExportList(ChipSeries value, ListRuleOption<ExportTypes> export)
        {
            if (export.List.ContainsKey(ExportTypes.WithoutBinFile))
            {
                export.List[ExportTypes.WithoutBinFile].Enabled = true;
                if (!export.List[ExportTypes.WithoutBinFile].Enabled)
                {
                    export.Value = ExportTypes.WithBinFile;
                }
            }
        }

        /// <summary>
        /// Syncs the demo IC body options with the chip series allowed for series, then resets the
        /// selection to the factory's initial body for that series. The prior selection is not
        /// kept.
        /// </summary>
        internal static void ModifyDemoICBodyList(ChipSeries series, ListRuleOption_ICBody icBody)
        {
            var items = OptionFactory.GetList<ChipSeries>(series, ItemType.DemoChipSeries);
            // A copy of the allowed items that the membership checks below use.
            var list = new List<ChipSeries>(items);

            foreach (var item in items)
            {
                var isContain = icBody.List.Any(body => body.Key == item);

                // Adds every allowed series that the option list lacks, with the enabled flag set
                // and tagged with series.
                if (list.Contains(item) && !isContain)
                {
                    icBody.List.Add(item, new BaseOption<ChipSeries>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    icBody.List.Remove(item);
                }
            }

            // Removes entries whose key is not allowed. The keys are copied with ToList first, so
            // the option list is not changed while it is being enumerated.
            foreach (var value in icBody.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                icBody.List.Remove(value);
            }

            icBody.Value = OptionFactory.GetInitializeICBody(series);
            // The control is editable only when there is a real choice. A single-entry or empty
            // list is shown fixed.
            icBody.Enabled = icBody.List.Count > 1;
            // ICBodyComparer orders the entries as OptionFactory lists them for this series.
            icBody.List.Sort(new ICBodyComparer(series));
        }

        /// <summary>
        /// Syncs the demo body options for series with the same add-then-prune steps as the IC body
        /// list, then chooses the selection.
        /// </summary>
        internal static void ModifyDemoOtpBodyList(ChipSeries series, ListRuleOption_MaskRomBody icBody)
        {
            var items = OptionFactory.GetList<MaskRomId>(series, ItemType.DemoBody);
            var list = new List<MaskRomId>(items);


            foreach (var item in items)
            {
                var isContain = icBody.List.Any(body => body.Key == item);

                if (list.Contains(item) && !isContain)
                {
                    icBody.List.Add(item, new BaseOption<MaskRomId>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    icBody.List.Remove(item);
                }
            }

            foreach (var value in icBody.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                icBody.List.Remove(value);
            }

            // An empty list selects MaskRomId.None. Otherwise the selection is always
            // NX1_DEFAULT_BODY, whatever was chosen before.
            icBody.Value = icBody.List.Count == 0 ? MaskRomId.None : OptionFactory.NX1_DEFAULT_BODY;
            icBody.Enabled = icBody.List.Count > 1;
            icBody.List.Sort(new MaskRomBodyComparer(series));
        }

        /// <summary>
        /// Syncs the push-pull gain choices for series. The current gain is kept if it is still
        /// allowed, and the control is enabled only for push-pull output.
        /// </summary>
        internal static void ModifyPpGain(ChipSeries series, ListRuleOption<PercentageTypes> ppGain, VoiceOutputTypes voiceOutput)
        {
            var items = OptionFactory.GetList<PercentageTypes>(series, ItemType.DemoPpGain);
            var list = new List<PercentageTypes>(items);
            var oldValue = ppGain.Value;

            foreach (var item in items)
            {
                var isContain = ppGain.List.Any(value => value.Key == item);

                if (list.Contains(item) && !isContain)
                {
                    ppGain.List.Add(item, new BaseOption<PercentageTypes>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    ppGain.List.Remove(item);
                }
            }

            foreach (var value in ppGain.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                ppGain.List.Remove(value);
            }

            ppGain.List.Sort(new PpGainComparer(series));
            // The old value survives when it is still allowed or when the list is empty. Otherwise
            // the first allowed item is taken. For example, with allowed [A, B] and old value C,
            // the result is A.
            ppGain.Value = (ppGain.List.Count != 0 && !list.Contains(oldValue)) ? list[0] : oldValue;
            // Enabled only when more than one gain exists and the voice output is Push_Pull. Other
            // outputs leave the gain visible but locked.
            ppGain.Enabled = (ppGain.List.Count > 1 && voiceOutput == VoiceOutputTypes.Push_Pull);
        }

        /// <summary>
        /// Syncs the PWM current choices for series in the same way as the gain, but enables them
        /// only for plain PWM output.
        /// </summary>
        internal static void ModifyPwmCurrent(ChipSeries series, ListRuleOption<PWMTypes> pwmCurrent, VoiceOutputTypes voiceOutput)
        {
            var items = OptionFactory.GetList<PWMTypes>(series, ItemType.DemoPWM);
            var list = new List<PWMTypes>(items);
            var oldValue = pwmCurrent.Value;

            foreach (var item in items)
            {
                var isContain = pwmCurrent.List.Any(value => value.Key == item);

                if (list.Contains(item) && !isContain)
                {
                    pwmCurrent.List.Add(item, new BaseOption<PWMTypes>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    pwmCurrent.List.Remove(item);
                }
            }

            foreach (var value in pwmCurrent.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                pwmCurrent.List.Remove(value);
            }

            pwmCurrent.List.Sort(new PwmCurrentComparer(series));
            // Keeps an allowed old value. Otherwise it falls back to the first allowed item, and
            // an empty list keeps the old value.
            pwmCurrent.Value = (pwmCurrent.List.Count != 0 && !list.Contains(oldValue)) ? list[0] : oldValue;
            pwmCurrent.Enabled = (pwmCurrent.List.Count > 1 && voiceOutput == VoiceOutputTypes.PWM);
        }

        /// <summary>
        /// Has no factory list. It validates the speaker against the keys the option already holds
        /// and decides whether the user may change it.
        /// </summary>
        internal static void ModifySpeaker(MaskRomId maskRomId, ListRuleOption<SpeakerTypes> speaker, VoiceOutputTypes voiceOutput)
        {
            var oldValue = speaker.Value;
            var list = speaker.List.Keys.ToList();

            // An old value that is no longer among the keys becomes the first key. With no keys at
            // all, the old value stays.
            speaker.Value = (speaker.List.Count != 0 && !list.Contains(oldValue)) ? list[0] : oldValue;
            // Editable only with more than one speaker, a body other than NX1_DEFAULT_BODY, and
            // PWM output. Any one condition failing locks it.
            speaker.Enabled = (speaker.List.Count > 1 && maskRomId != OptionFactory.NX1_DEFAULT_BODY && voiceOutput == VoiceOutputTypes.PWM);
        }

        /// <summary>
        /// Sets the SPI access mode from the default table by body. A body missing from the table
        /// uses the entry for NX1_DEFAULT_BODY.
        /// </summary>
        internal static void ModifyDataAccessMode(MaskRomId value, ListRuleOption<SPIFlashModeType> spiAccessMode)
        {
            spiAccessMode.Value = OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION[OptionFactory.DEFAULT_SPI_ACCESS_MODE_COLLECTION.ContainsKey(value) ? value : OptionFactory.NX1_DEFAULT_BODY];
        }

        /// <summary>
        /// Gain sync for the case where the choices depend on both series and chipSeries. The
        /// enable check reads the current value of the voice output option.
        /// </summary>
        internal static void ModifyPpGain(ChipSeries series, ChipSeries chipSeries, ListRuleOption_ChipSeries<PercentageTypes> ppGain, ListRuleOption_ChipSeries<VoiceOutputTypes> voiceOutput)
        {
            var items = OptionFactory.GetList<PercentageTypes>(series, chipSeries, ItemType.DemoPpGain);
            var list = new List<PercentageTypes>(items);
            var oldValue = ppGain.Value;

            foreach (var item in items)
            {
                var isContain = ppGain.List.Any(value => value.Key == item);

                if (list.Contains(item) && !isContain)
                {
                    ppGain.List.Add(item, new BaseOption<PercentageTypes>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    ppGain.List.Remove(item);
                }
            }

            foreach (var value in ppGain.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                ppGain.List.Remove(value);
            }

            // The comparer receives chipSeries, so it orders the entries by the same two-series
            // list used for the sync.
            ppGain.List.Sort(new PpGainComparer(series, chipSeries));
            ppGain.Value = (ppGain.List.Count != 0 && !list.Contains(oldValue)) ? list[0] : oldValue;
            ppGain.Enabled = (ppGain.List.Count > 1 && voiceOutput.Value == VoiceOutputTypes.Push_Pull);
        }

        /// <summary>
        /// Syncs high clock frequencies for series and the body's own chip series, and steers the
        /// selection to the body's default clock when one is defined and allowed.
        /// </summary>
        public static void ModifyHighClockFrequency(ChipSeries series, MaskRomId body, ListRuleOption_ChipSeries<OscillatorClockType> highClockFrequency)
        {
            var maskRom = MaskRomManager.GetBody(body);
            // An unknown body gives a null mask ROM, and chipSeries becomes 0.
            var chipSeries = (ChipSeries?)maskRom?.Series ?? 0;
            var items = OptionFactory.GetList<OscillatorClockType>(series, chipSeries, ItemType.DemoHighClockFrequency);
            var list = new List<OscillatorClockType>(items);
            var oldValue = highClockFrequency.Value;

            // Bodies whose default clock is High40M may not use High48M, so it is dropped from the
            // allowed list. The sync loop below then removes it from the options as well, because
            // it still walks the unfiltered items.
            if (OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY.ContainsKey(body) &&
                OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body] == OscillatorClockType.High40M &&
                list.Contains(OscillatorClockType.High48M)) { list.Remove(OscillatorClockType.High48M); }

            foreach (var item in items)
            {
                var isContain = highClockFrequency.List.Any(value => value.Key == item);

                if (list.Contains(item) && !isContain)
                {
                    highClockFrequency.List.Add(item, new BaseOption<OscillatorClockType>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    highClockFrequency.List.Remove(item);
                }
            }

            foreach (var value in highClockFrequency.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                highClockFrequency.List.Remove(value);
            }

            highClockFrequency.List.Sort(new HighClockFrequencyComparer(series, chipSeries));

            // First pass: keep the old value if it is allowed, or else take the first allowed
            // item.
            var value1 = highClockFrequency.List.Count != 0 && !list.Contains(oldValue) ? list[0] : oldValue;

            // The body's default clock overrides the first pass whenever it is allowed. For
            // example, with a default of High40M and an old allowed value other than High40M, the
            // result is High40M.
            if (OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY.ContainsKey(body) &&
                value1 != OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body] && list.Contains(OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body])) { value1 = OptionFactory.DEFAULT_HIGH_CLOCK_FREQUENCY[body]; }
            highClockFrequency.Value = value1;
            highClockFrequency.Enabled = highClockFrequency.List.Count > 1;
        }

        /// <summary>
        /// PWM settings are editable only when the voice output is PWM or PWM_DAC.
        /// </summary>
        public static void ModifyPwm(ListRuleOption<PWMTypes> pwm, VoiceOutputTypes voiceOutput)
        {
            pwm.Enabled = voiceOutput == VoiceOutputTypes.PWM || voiceOutput == VoiceOutputTypes.PWM_DAC;
        }

        /// <summary>
        /// Syncs the voice output choices for series and chipSeries, first removing outputs that
        /// the mask ROM's hardware cannot drive. With no mask ROM, nothing is filtered.
        /// </summary>
        internal static void ModifyVoiceOutput(ChipSeries series, IMaskRom maskRom, ChipSeries chipSeries, ListRuleOption_ChipSeries<VoiceOutputTypes> voiceOutput)
        {
            var items = OptionFactory.GetList<VoiceOutputTypes>(series, chipSeries, ItemType.DemoVoiceOutput);
            var list = new List<VoiceOutputTypes>(items);
            var oldValue = voiceOutput.Value;

            if (maskRom != null)
            {
                // Maps each hardware function to the outputs that need it. PWM_DAC appears under
                // both DAC and PWM, so it disappears if either is unsupported.
                var pairs = new Dictionary<HardwareFunction, VoiceOutputTypes[]>();
                pairs.Add(HardwareFunction.Dac, new[] { VoiceOutputTypes.DAC, VoiceOutputTypes.PWM_DAC });
                pairs.Add(HardwareFunction.Pwm, new[] { VoiceOutputTypes.PWM, VoiceOutputTypes.PWM_DAC });

                foreach (var pair in pairs)
                {
                    if (!maskRom.Supports(pair.Key))
                    {
                        // The loop walks the fixed pair array rather than list itself, so removing
                        // items from list while it runs is allowed.
                        foreach (var type in pair.Value.Where(type => list.Contains(type)))
                        {
                            list.Remove(type);
                        }
                    }
                }
            }

            foreach (var item in items)
            {
                var isContain = voiceOutput.List.Any(value => value.Key == item);

                if (list.Contains(item) && !isContain)
                {
                    voiceOutput.List.Add(item, new BaseOption<VoiceOutputTypes>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    voiceOutput.List.Remove(item);
                }
            }

            foreach (var value in voiceOutput.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                voiceOutput.List.Remove(value);
            }

            voiceOutput.List.Sort(new VoiceOutputComparer(series, chipSeries));
            // A value still allowed is kept. Otherwise GetDefaultVoiceOutput picks a replacement
            // by preference.
            voiceOutput.Value = voiceOutput.List.Count != 0 && !list.Contains(voiceOutput.Value) ? GetDefaultVoiceOutput(list) : oldValue;
            voiceOutput.Enabled = voiceOutput.List.Count > 1;
        }

        /// <summary>
        /// Picks the preferred output present in list: PWM_DAC, then Push_Pull, then PWM, else
        /// list's first item. For example, with [DAC, PWM] the result is PWM. The caller only
        /// reaches this when the synced option list, which holds exactly the allowed entries, is
        /// non-empty, so list[0] exists.
        /// </summary>
        private static VoiceOutputTypes GetDefaultVoiceOutput(IList<VoiceOutputTypes> list)
        {
            var collection = new[]
                             {
                                 VoiceOutputTypes.PWM_DAC,
                                 VoiceOutputTypes.Push_Pull,
                                 VoiceOutputTypes.PWM,
                             };

            foreach (var item in collection)
            {
                if (list.Contains(item))
                {
                    return item;
                }
            }

            return list[0];
        }

        /// <summary>
        /// Hands play-speed handling for the voice sections to the NY6 rule set.
        /// </summary>
        internal static void Section_PlaySpeedRule(ChipSeries value, Option_Voice_Section sections)
        {
            GlobalRule_NY6.Section_PlaySpeedRule(sections);
        }

        /// <summary>
        /// Syncs the action time-base options with the items allowed for chipSeries. It walks every
        /// TimeBaseType value and also refreshes the display text of the entries it keeps.
        /// </summary>
        public static void ActionSection_TimeBaseRule(ChipSeries chipSeries, ListRuleOption<TimeBaseType> timeBase)
        {
            var items = OptionFactory.GetList<TimeBaseType>(chipSeries, ItemType.TimeBase);
            var list = new List<TimeBaseType>(items);
            var oldValue = timeBase.Value;

            foreach (var item in (TimeBaseType[])Enum.GetValues(typeof(TimeBaseType)))
            {
                if (list.Contains(item) && !timeBase.List.ContainsKey(item))
                {
                    // New entries get their chip-specific text from OptionFactory.
                    timeBase.List[item] = new BaseOption<TimeBaseType>(item, true, OptionFactory.GetOptionText(chipSeries, item));
                }
                if (!list.Contains(item) && timeBase.List.ContainsKey(item))
                {
                    timeBase.List.Remove(item);
                }
                if (list.Contains(item) && timeBase.List.ContainsKey(item))
                {
                    // Kept entries have their text rewritten, because the same time base can read
                    // differently on another chip series.
                    timeBase.List[item].Text = OptionFactory.GetOptionText(chipSeries, item);
                }
            }

            // Sorted with a comparer built from the allowed items.
            timeBase.List.Sort(new Comparer<TimeBaseType>(items));

            // The selection changes only if the old value has dropped out of the list.
            if (!timeBase.List.ContainsKey(oldValue))
            {
                // Preferred defaults per chip: SU1000 for NX1 and SU256 for NY6. They are used
                // only if they are present in the list.
                var collection = new Dictionary<ChipSeries, TimeBaseType>()
                                 { { ChipSeries.NX1, TimeBaseType.SU1000 }, { ChipSeries.NY6, TimeBaseType.SU256 } };


                if (collection.ContainsKey(chipSeries) && timeBase.List.ContainsKey(collection[chipSeries]))
                {
                    timeBase.Value = collection[chipSeries];
                }
                else
                {
                    // SU1024 is what remains when the list is empty. Otherwise the first entry the
                    // list yields after sorting is used.
                    var value = TimeBaseType.SU1024;

                    if (timeBase.List.Count > 0)
                    {
                        foreach (var pair in timeBase.List)
                        {
                            value = pair.Key;
                            break;
                        }
                    }

                    timeBase.Value = value;
                }
            }
            else
            {
                timeBase.Value = oldValue;
            }
        }

        /// <summary>
        /// Stores the voltage name under the programmer's current-user settings so it can be read
        /// back later. Unknown is never written, so an earlier stored value stays.
        /// </summary>
        internal static void ModifyRegistryVoltage(VoltageType value)
        {
            if (value != VoltageType.Unknown)
            {
                Registry.SetValue(RegistryLocation.CurrentUser, "Software\\Quaneno\\SPI_Encoder\\NX_Programmer", "Voltage", value.ToString());
            }
        }

        /// <summary>
        /// Syncs the interpolation choices for series and chipSeries, then steers the selection by
        /// body.
        /// </summary>
        internal static void ModifyInterpolation(MaskRomId body, ChipSeries series, ChipSeries chipSeries, ListRuleOption_ChipSeries<InterpolationTypes> interpolation)
        {
            var items = OptionFactory.GetList<InterpolationTypes>(series, chipSeries, ItemType.DemoInterpolation);
            var list = new List<InterpolationTypes>(items);

            foreach (var item in items)
            {
                var isContain = interpolation.List.Any(value => value.Key == item);

                if (list.Contains(item) && !isContain)
                {
                    interpolation.List.Add(item, new BaseOption<InterpolationTypes>(item, true, series));
                }
                if (!list.Contains(item) && isContain)
                {
                    interpolation.List.Remove(item);
                }
            }

            foreach (var value in interpolation.List.Where(value => !list.Contains(value.Key)).Select(value => value.Key).ToList())
            {
                interpolation.List.Remove(value);
            }

            interpolation.List.Sort(new InterpolationComparer(series, chipSeries));

            // The default body prefers 4 and every other body prefers 16. The value is changed
            // only when that preference is in the allowed list. Otherwise the current value is
            // kept, even if it was removed.
            var value1 = body == OptionFactory.NX1_DEFAULT_BODY ? InterpolationTypes.Four : InterpolationTypes.Sixteen;

            if (interpolation.List.Count != 0 && list.Contains(value1) && interpolation.Value != value1)
            {
                interpolation.Value = value1;
            }
            // Editable only when more than one interpolation is allowed.
            interpolation.Enabled = interpolation.List.Count > 1;
        }

        /// <summary>
        /// Orders chip series by their position in the demo chip-series list for the comparer's
        /// series.
        /// </summary>
        private class ICBodyComparer : AbstractComparer<ChipSeries>
        {
            internal ICBodyComparer(ChipSeries series) : base(series) { }
            protected override ChipSeries[] GetItems => OptionFactory.GetList<ChipSeries>(Series, ItemType.DemoChipSeries);
        }

        /// <summary>
        /// Orders bodies by their position in the demo body list for the comparer's series.
        /// </summary>
        private class MaskRomBodyComparer : AbstractComparer<MaskRomId>
        {
            internal MaskRomBodyComparer(ChipSeries series) : base(series) { }
            protected override MaskRomId[] GetItems => OptionFactory.GetList<MaskRomId>(Series, ItemType.DemoBody);
        }

        private class PpGainComparer : AbstractComparer<PercentageTypes>
        {
            private readonly ChipSeries _chipSeries;
            /// <summary>
            /// A chipSeries of 0, the default, means the gain list depends on series alone. Any
            /// other value selects the two-series list.
            /// </summary>
            internal PpGainComparer(ChipSeries series, ChipSeries chipSeries = 0) : base(series) { _chipSeries = chipSeries; }
            protected override PercentageTypes[] GetItems => _chipSeries == 0 ? OptionFactory.GetList<PercentageTypes>(Series, ItemType.DemoPpGain) : OptionFactory.GetList<PercentageTypes>(Series, _chipSeries, ItemType.DemoPpGain);
        }

        private class PwmCurrentComparer : AbstractComparer<PWMTypes>
        {
            private readonly ChipSeries _chipSeries;
            /// <summary>
            /// Follows the same 0-means-single-series rule as the gain comparer. Callers in this
            /// class pass only series.
            /// </summary>
            internal PwmCurrentComparer(ChipSeries series, ChipSeries chipSeries = 0) : base(series) { _chipSeries = chipSeries; }
            protected override PWMTypes[] GetItems => _chipSeries == 0 ? OptionFactory.GetList<PWMTypes>(Series, ItemType.DemoPWM) : OptionFactory.GetList<PWMTypes>(Series, _chipSeries, ItemType.DemoPWM);
        }

        private class VoiceOutputComparer : AbstractComparer<VoiceOutputTypes>
        {
            private readonly ChipSeries _chipSeries;
            /// <summary>
            /// Always uses the two-series voice output list, matching the list ModifyVoiceOutput
            /// syncs.
            /// </summary>
            internal VoiceOutputComparer(ChipSeries series, ChipSeries chipSeries) : base(series) { _chipSeries = chipSeries; }
            protected override VoiceOutputTypes[] GetItems => OptionFactory.GetList<VoiceOutputTypes>(Series, _chipSeries, ItemType.DemoVoiceOutput);
        }

        private class HighClockFrequencyComparer : AbstractComparer<OscillatorClockType>
        {
            private readonly ChipSeries _chipSeries;
            /// <summary>
            /// Uses the same two-series clock list as the sync. chipSeries may be 0 when the body
            /// was unknown.
            /// </summary>
            internal HighClockFrequencyComparer(ChipSeries series, ChipSeries chipSeries) : base(series) { _chipSeries = chipSeries; }
            protected override OscillatorClockType[] GetItems => OptionFactory.GetList<OscillatorClockType>(Series, _chipSeries, ItemType.DemoHighClockFrequency);
        }

        private class InterpolationComparer : AbstractComparer<InterpolationTypes>
        {
            private readonly ChipSeries _chipSeries;
            /// <summary>
            /// Orders interpolations by the two-series list that ModifyInterpolation syncs against.
            /// </summary>
            internal InterpolationComparer(ChipSeries series, ChipSeries chipSeries) : base(series) { _chipSeries = chipSeries; }
            protected override InterpolationTypes[] GetItems => OptionFactory.GetList<InterpolationTypes>(Series, _chipSeries, ItemType.DemoInterpolation);
        }

        /// <summary>
        /// Base comparer that orders values by their index in GetItems, so sorted options appear in
        /// the factory's order.
        /// </summary>
        protected abstract class AbstractComparer<T> : IComparer<T>
        {
            /// <summary>
            /// Read again on every comparison, so the order always reflects the factory's current
            /// list.
            /// </summary>
            protected abstract T[] GetItems { get; }
            protected ChipSeries Series { get; }
            protected AbstractComparer(ChipSeries series)
            {
                Series = series;
            }
            /// <summary>
            /// With items [A, B, C], Compare(C, A) returns 1 because 2 &gt; 0. A value missing from
            /// the list has index -1 and sorts before every known value, and two missing values
            /// compare equal.
            /// </summary>
            public int Compare(T x, T y)
            {
                var list = new List<T>(GetItems);

                if (list.IndexOf(x) > list.IndexOf(y))
                {
                    return 1;
                }
                if (list.IndexOf(x) < list.IndexOf(y))
                {
                    return -1;
                }

                return 0;
            }
        }
    }
}
