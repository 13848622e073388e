/*
 * Holds one encoder project: section collections for voice, MIDI, action, user-defined, LED
 * string, LED strip, voice-tag, record, voice-recognition and reserved data, plus the sentence
 * list and tone file, all tied to one rules table chosen from the chip series. Most public add,
 * insert, remove and move methods pass straight to the matching collection and rethrow any failure
 * as a new Exception that carries the original as InnerException. UpdateActionSection and
 * UpdateMidiSection bring the project in line with a description supplied by the caller. When the
 * files on disk do not match that description, they fall back to virtual entries built from it.
 * Build, GenerateDemoQc and QCodeBuild hand the project to the series-specific bin generator and
 * relay its progress through ProgressChanged, while Writer hands it to the series-specific project
 * writer.
 */
using Quaneno.Action.Core;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Core;
using Quaneno.SpiEncoder.Core.Rules;
using Quaneno.Tools;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Quaneno.SpiEncoder.Core
{
    public class SpiEncoderProject
    {
        /// <summary>
        /// Raised only while Build, GenerateDemoQc or QCodeBuild is running, because the relay
        /// handler is attached to the generator for the length of those calls. It passes on the
        /// generator's own sender and arguments unchanged.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public ProjectInformation Info { get; }


        /// <summary>
        /// Chosen by series in the constructor and replaced by ChangeRuleTable. When it is null,
        /// Build returns BuildProjectResult.DefaultValue and GenerateDemoQc and QCodeBuild do
        /// nothing.
        /// </summary>
        internal IBinFileGenerate BinGenerater { get; private set; }

        internal Abstract_SpiEncoderProjectWriter ProjectWriter { get; private set; }

        /// <summary>
        /// The same instance is given to every section built in the constructor. ChangeRuleTable
        /// replaces it and pushes the new table into each section; assigning it directly leaves the
        /// sections on the old table.
        /// </summary>
        internal RulesTable RuleTable { get; set; }

        public Option_Voice_Section VoiceSection { get; }

        public Option_Midi_Section MidiSection { get; }

        public Option_Action_Section ActionSection { get; }

        public Option_UserDefined_Section UserDefinedSection { get; }

        public Option_CyberonVoiceRecognition_Section CyberonVoiceRecognitionSection { get; }

        public Option_Record_Section RecordSection { get; }

        public Option_LEDString_Section LEDStringSection { get; }

        public Option_LEDStrip_Section LEDStripSection { get; }

        public Option_VoiceTag_Section VoiceTagSection { get; }

        /// <summary>
        /// The constructor fills this with exactly ten entries, Storage and ReservedOne through
        /// ReservedNine. AddReservedSection and RemovReservedSection throw a wrapped
        /// KeyNotFoundException for any other key.
        /// </summary>
        public Dictionary<UserDefinedSectionTypes, Option_Reserved_Section> ReservedSections { get; }

        public Option_Sentence Sentences { get; }

        public ToneFile ToneFile { get; }

        /// <summary>
        /// Settable from outside the class but read only by GetBaseRomSize. It stays 0 until
        /// assigned.
        /// </summary>
        internal long UserDefinedSectionStartAddress { private get; set; }

        internal long UserDefinedSectionEndAddress { private get; set; }
        /// <summary>
        /// Returns three values. Item1 is the start address minus the ROM size of every voice item
        /// with a non-empty path. Item2 is usedRomSize minus the end address. Item3 is a (RomSize,
        /// Alignment) pair for each item of every enabled user-defined-style section. Example:
        /// start 0x10000 with voice items of 0x1000, 0x800 and one with an empty path gives 0xE800;
        /// usedRomSize 0x20000 with end 0x18000 gives 0x8000.
        /// </summary>
        public Tuple<long, long, IEnumerable<Tuple<long, int>>> GetBaseRomSize(long usedRomSize)
        {
            long romSize = usedRomSize - UserDefinedSectionEndAddress;
            // Aggregate seeds with the start address and subtracts each size in turn, so an empty
            // voice list returns the start address unchanged.
            long voiceSectionAddress = VoiceSection.Items
                .Where(section => !string.IsNullOrEmpty(section.Path))
                .Aggregate(UserDefinedSectionStartAddress, (current, section) => current - section.RomSize);

            // Items are gathered in a fixed order: user-defined, LED string, LED strip, voice tag,
            // reserved in dictionary order, record, then voice recognition. The caller receives
            // the sizes in that same order.
            var sections = new List<IUserDefinedSection>();
            if (UserDefinedSection.Enabled)
            { sections.AddRange(UserDefinedSection.Items); }
            if (LEDStringSection.Enabled)
            { sections.AddRange(LEDStringSection.Items); }
            if (LEDStripSection.Enabled)
            { sections.AddRange(LEDStripSection.Items); }
            if (VoiceTagSection.Enabled)
            { sections.AddRange(VoiceTagSection.Items); }
            foreach (var item in ReservedSections.Where(item => item.Value.Enabled))
            { sections.AddRange(item.Value.Items); }
            if (RecordSection.Enabled)
            { sections.AddRange(RecordSection.Items); }
            if (CyberonVoiceRecognitionSection.Enabled)
            { sections.AddRange(CyberonVoiceRecognitionSection.Items); }
            // Select is deferred, so RomSize and Alignment are read when the caller enumerates the
            // result, not at this point. Changes made to the items in between are therefore
            // visible.
            var userDefinedSections = sections.Select(section => Tuple.Create(section.RomSize, section.Alignment.Value));

            return Tuple.Create(voiceSectionAddress, romSize, userDefinedSections);
        }
        /// <summary>
        /// The order of steps matters. The rule table is created first because ProjectInformation
        /// takes it, and every section reads the chip from Info. When hasRuleTable is false, a
        /// RulesTable_Null is used in place of the factory table.
        /// </summary>
        public SpiEncoderProject(ChipSeries series, bool hasRuleTable = true, IAction changeActionSectionAction = null)
        {
            RuleTable = hasRuleTable ? ProjectFactory.GetRulesTable(series, this) : new RulesTable_Null(this);
            Info = new ProjectInformation(series, RuleTable);

            //  Option_Voice_Section
            VoiceSection = new Option_Voice_Section(Info.Chip.Value, ItemType.VoiceSection, this, RuleTable, true);
            //  Option_Midi_Section
            MidiSection = new Option_Midi_Section(Info.Chip.Value, ItemType.MidiSection, RuleTable, false);
            //  Option_Sentence
            Sentences = new Option_Sentence(true, ItemType.Sentence, RuleTable);
            //  Option_UserDefined_Section
            UserDefinedSection = new Option_UserDefined_Section(Info.Chip.Value, ItemType.UserDefinedSection, RuleTable, false);
            //  Option_CyberonVoiceRecognition_Section
            CyberonVoiceRecognitionSection = new Option_CyberonVoiceRecognition_Section(Info.Chip.Value, ItemType.CyberonVoiceRecognitionSection, RuleTable, false);
            //  Option_LEDString_Section
            LEDStringSection = new Option_LEDString_Section(Info.Chip.Value, ItemType.LEDStringSection, RuleTable, false);
            //  Option_LEDStrip_Section
            LEDStripSection = new Option_LEDStrip_Section(Info.Chip.Value, ItemType.LEDStripSection, RuleTable, false);
            //  Option_VoiceTag_Section
            VoiceTagSection = new Option_VoiceTag_Section(Info.Chip.Value, ItemType.VoiceTagSection, RuleTable, false);
            //  Option_Record_Section
            RecordSection = new Option_Record_Section(Info.Chip.Value, ItemType.RecordSection, RuleTable, false);
            //  Option_Action_Section
            ActionSection = new Option_Action_Section(Info.Chip.Value, ItemType.ActionSection, RuleTable, false, changeActionSectionAction);
            //  Option_Reserved_Section
            ReservedSections = new Dictionary<UserDefinedSectionTypes, Option_Reserved_Section>();
            {
                // All ten reserved entries are created with the same chip and rule table. Each
                // differs only in its display string, its dictionary key and its item type.
                ReservedSections.Add(UserDefinedSectionTypes.Storage, new Option_Reserved_Section(Info.Chip.Value, "Storage", UserDefinedSectionTypes.Storage, ItemType.StorageSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedOne, new Option_Reserved_Section(Info.Chip.Value, "ReservedOne", UserDefinedSectionTypes.ReservedOne, ItemType.ReservedOneSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedTwo, new Option_Reserved_Section(Info.Chip.Value, "ReservedTwo", UserDefinedSectionTypes.ReservedTwo, ItemType.ReservedTwoSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedThree, new Option_Reserved_Section(Info.Chip.Value, "ReservedThree", UserDefinedSectionTypes.ReservedThree, ItemType.ReservedThreeSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedFour, new Option_Reserved_Section(Info.Chip.Value, "ReservedFour", UserDefinedSectionTypes.ReservedFour, ItemType.ReservedFourSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedFive, new Option_Reserved_Section(Info.Chip.Value, "ReservedFive", UserDefinedSectionTypes.ReservedFive, ItemType.ReservedFiveSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedSix, new Option_Reserved_Section(Info.Chip.Value, "ReservedSix", UserDefinedSectionTypes.ReservedSix, ItemType.ReservedSixSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedSeven, new Option_Reserved_Section(Info.Chip.Value, "ReservedSeven", UserDefinedSectionTypes.ReservedSeven, ItemType.ReservedSevenSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedEight, new Option_Reserved_Section(Info.Chip.Value, "ReservedEight", UserDefinedSectionTypes.ReservedEight, ItemType.ReservedEightSection, RuleTable, false));
                ReservedSections.Add(UserDefinedSectionTypes.ReservedNine, new Option_Reserved_Section(Info.Chip.Value, "ReservedNine", UserDefinedSectionTypes.ReservedNine, ItemType.ReservedNineSection, RuleTable, false));
            }
            //  ToneFile
            ToneFile = new ToneFile(false, RuleTable);

            // Generator and writer are picked by series here and again in ChangeRuleTable, so they
            // always follow the current series.
            BinGenerater = ProjectFactory.GetBinGenerate(series);
            ProjectWriter = ProjectFactory.GetProjectWriter(series);

            // When the rule table has an ICBody value-change rule typed on ChipSeries, both its
            // previous and current values are seeded with this series and the rule is run through
            // Excuse. NullRule stands in when the table yields nothing, so the pattern match
            // simply fails and nothing runs.
            if ((RuleTable?.GetOnValueChangeRule(ItemType.ICBody) ?? new NullRule()) is AbstractRule<ChipSeries> chipRule3)
            {
                chipRule3.ExValue = series;
                chipRule3.Value = series;
                chipRule3.Excuse();
            }
        }
        #region Add Method

        /// <summary>
        /// Like every Add, Insert, Remove and Modify wrapper in this class, this rethrows any
        /// failure as a plain Exception with the same message. Callers that catch specific
        /// exception types must inspect InnerException.
        /// </summary>
        public void AddVoiceSection(string path, Quaneno.Core.VoiceEncodingFactor factor, PlaySpeed playSpeed)
        {
            try
            {
                VoiceSection.Add(path, factor, playSpeed);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void AddVoiceSection(string path, VoiceEncodingAlgorithm algorithm, VoiceEncodingBandwidth bandwidth,VoiceEncodingFactor factor)
        {
            try
            {
                VoiceSection.Add(path, algorithm, bandwidth,factor);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void InsertVoiceSection(int index, string path, VoiceEncodingFactor factor, PlaySpeed playSpeed)
        {
            try
            {
                VoiceSection.Insert(index, path, factor, playSpeed);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void InsertVoiceSection(int index, string path, VoiceEncodingAlgorithm algorithm, VoiceEncodingFactor factor)
        {
            try
            {
                VoiceSection.Insert(index, path, algorithm, factor);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// The project's ToneFile is passed along with the data, so the MIDI collection receives
        /// the current tone file with each new item.
        /// </summary>
        public void AddMidiSection(string path, int playTime, byte[] datas, int originalIndex)
        {
            try
            {
                MidiSection.Add(path, playTime, datas, this.ToneFile, originalIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void AddUserDefinedSection(string path)
        {
            try
            {
                UserDefinedSection.Add(path);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void InsertUserDefinedSection(int index, string path)
        {
            try
            {
                UserDefinedSection.Insert(index, path);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void AddCyberonVoiceRecognitionSection(string path)
        {
            try
            {
                CyberonVoiceRecognitionSection.Add(path);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void InsertCyberonVoiceRecognitionSection(int index, string path)
        {
            try
            {
                CyberonVoiceRecognitionSection.Insert(index, path);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public void AddRecordSection()
        {
            try
            {
                RecordSection.Add();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Added with an empty path, unlike the user-defined and voice-recognition adds, which take
        /// a path from the caller.
        /// </summary>
        public void AddLEDStringSection()
        {
            try
            {
                LEDStringSection.Add(string.Empty);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void AddLEDStripSection()
        {
            try
            {
                LEDStripSection.Add(string.Empty);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void InsertLEDStripSection(int index, string path)
        {
            try
            {
                LEDStripSection.Insert(index, path);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void AddVoiceTagSection()
        {
            try
            {
                VoiceTagSection.Add();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void AddActionSection(ActionSource source, string actionLabel)
        {
            try
            {
                ActionSection.Add(source, actionLabel);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Adds one item with an empty path to the chosen reserved collection. The indexer throws
        /// for any type that the constructor did not register.
        /// </summary>
        public void AddReservedSection(UserDefinedSectionTypes sectionType)
        {
            try
            {
                ReservedSections[sectionType].Add(string.Empty);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Each tuple describes one wanted action section. Item1 is the source path, Item2 the
        /// virtual flag, Item3 the section label, Item4 the channel labels joined by '|', Item5 and
        /// Item6 the alignment and padding, and Item7 the source's write time. The method runs in
        /// four phases: drop unmatched sources, match or create sources, reconcile and reorder the
        /// sections, then apply alignment and padding by position.
        /// </summary>
        public void UpdateActionSection(params Tuple<string, bool, string, string, int, int, DateTime>[] sections)
        {
            //  刪除非指定路徑之Action
            {
                // A source counts as unused when no tuple matches it on path, virtual flag, joined
                // channel labels and write-time ticks. Sources with an empty path make the lambda
                // return true, so they always count as matched and are kept.
                var unusedActionSources = ActionSection.ActionSources
                    .Where(source => !sections.Any(section =>
                    {
                        if (!string.IsNullOrEmpty(source.Path.Value))
                        { return source.Path.Value == section.Item1 && source.IsVirtualPath == section.Item2 && string.Join("|", source.ActionChannels.Select(channel => channel.Label)) == section.Item4 && source.LastWriteTime.Ticks == section.Item7.Ticks; }
                        return true;
                    }))
                    .ToList();
                // Section indexes are collected and de-duplicated before any removal. Removing
                // them from highest to lowest keeps the remaining indexes valid: with indexes 1
                // and 3, removing 3 then 1 works, whereas removing 1 first would shift 3 down to
                // 2.
                var unusedActionSectionIndexes = new List<int>();
                foreach (var unusedActionSource in unusedActionSources)
                {
                    foreach (var item in ActionSection.Items.Where(item => item.ActionSource == unusedActionSource))
                    {
                        if (!unusedActionSectionIndexes.Contains(item.Index))
                        { unusedActionSectionIndexes.Add(item.Index); }
                    }
                    ActionSection.ActionSources.Remove(unusedActionSource);
                }

                unusedActionSectionIndexes.Sort();
                unusedActionSectionIndexes.Reverse();
                foreach (var item in unusedActionSectionIndexes)
                { RemoveActionSection(item); }
            }

            //  取得與設定新 Action
            var newSections = new List<Tuple<ActionSource, string>>();
            foreach (var section in sections)
            {
                // An existing source is reused only when all four keys match: path, virtual flag,
                // joined labels and write-time ticks.
                var actionSource = ActionSection.ActionSources
                    .FirstOrDefault(acs => acs.Path.Value == section.Item1 && acs.IsVirtualPath == section.Item2 && string.Join("|", acs.ActionChannels.Select(channel => channel.Label)) == section.Item4 && acs.LastWriteTime.Ticks == section.Item7.Ticks);
                if (actionSource == null)
                {
                    // Virtual entries are built purely from the tuple and never read a file.
                    if (section.Item2)
                    { actionSource = GenerateVirtualAction(section); }
                    else
                    {
                        try
                        {
                            // Loads the source from its file. If its channel labels or write time
                            // differ from the tuple, the file has changed since the description
                            // was made. In that case the loaded source is dropped and a virtual
                            // one built from the tuple takes its place, so the description wins.
                            actionSource = ActionSection.Add(section.Item1, false);
                            if (string.Join("|", actionSource.ActionChannels.Select(channel => channel.Label)) != section.Item4 ||
                                actionSource.LastWriteTime.Ticks != section.Item7.Ticks)
                            {
                                if (ActionSection.ActionSources.Contains(actionSource))
                                { ActionSection.ActionSources.Remove(actionSource); }
                                actionSource = GenerateVirtualAction(section);
                            }
                        }
                        catch
                        {
                            // On a load failure, the most recently appended source is removed and
                            // a virtual source built from the tuple is used instead.
                            ActionSection.ActionSources.RemoveAt(ActionSection.ActionSources.Count - 1);
                            actionSource = GenerateVirtualAction(section);
                        }
                    }
                    newSections.Add(Tuple.Create(actionSource, section.Item3));
                    // GenerateVirtualAction can return a source that is already listed, so this
                    // check avoids adding a duplicate.
                    if (!ActionSection.ActionSources.Contains(actionSource))
                    { ActionSection.ActionSources.Add(actionSource); }
                }
                else
                { newSections.Add(Tuple.Create(actionSource, section.Item3)); }
            }
            // Drops every section whose source and label pair is not wanted. The list is reversed
            // so removal runs from the last listed item backwards.
            var unusedActionSectionIndexes1 = ActionSection.Items
                .Where(item => !newSections.Any(section => section.Item1.Equals(item.ActionSource) && section.Item2 == item.Label))
                .Select(item => item.Index).ToList();
            unusedActionSectionIndexes1.Reverse();
            foreach (var item in unusedActionSectionIndexes1)
            { RemoveActionSection(item); }
            // The Where predicate is evaluated lazily against Items as they grow. A pair that
            // appears twice in the input is therefore added only once.
            foreach (var section in newSections
                .Where(section => !ActionSection.Items.Any(item => section.Item1.Equals(item.ActionSource) && section.Item2 == item.Label)))
            { AddActionSection(section.Item1, section.Item2); }

            //  設定排序
            var count = 0;
            // Moves each wanted section to its position in the input order. Example: wanted order
            // (A,x),(B,y) with current items [B:y, A:x]; A:x moves to 0, then B:y moves to 1.
            foreach (var newSection in newSections)
            {
                foreach (var item in ActionSection.Items)
                {
                    if (newSection.Item1.Equals(item.ActionSource) && newSection.Item2 == item.ActionLabel)
                    {
                        ModifyActionSection(count, item);
                        break;
                    }
                }
                count++;
            }

            //  設定 Align 和 Padding
            for (count = 0; count < sections.Length; count++)
            {
                if (ActionSection.Items.Count > count)
                {
                    if (ActionSection.Items[count].MaxAlignment.Value >= sections[count].Item5)
                    { ActionSection.Items[count].Alignment.Value = sections[count].Item5; }
                    if (ActionSection.Items[count].MaxPadding.Value >= sections[count].Item6)
                    { ActionSection.Items[count].Padding.Value = sections[count].Item6; }
                }
            }
        }
        /// <summary>
        /// Returns an existing virtual source that matches the path, joined labels and write time.
        /// Otherwise it builds a new virtual source and does not add it to ActionSources; the
        /// callers do that.
        /// </summary>
        private ActionSource GenerateVirtualAction(Tuple<string, bool, string, string, int, int, DateTime> section)
        {
            var source = ActionSection.ActionSources
                .FirstOrDefault(item =>
                {
                    if (item.Path.Value == section.Item1 && item.IsVirtualPath)
                    {
                        if (string.Join("|", item.ActionChannels.Select(channel => channel.Label)) == section.Item4)
                        { return item.LastWriteTime.Ticks == section.Item7.Ticks; }
                    }
                    return false;
                });
            if (source != null)
            { return source; }
            source = new ActionSource(RuleTable) { IsVirtualPath = true };
            source.Path.Value = section.Item1;
            source.LastWriteTime = section.Item7;
            // Clears whatever channels the new source starts with, so only the labels from the
            // tuple remain.
            source.ActionChannels.Clear();
            // Channels are named Action_1, Action_2 and so on, in split order. Example: "Walk|Run"
            // gives Action_1/Walk and Action_2/Run. An empty Item4 splits to one empty string and
            // so yields a single channel with an empty label.
            var count = 1;
            foreach (var item in section.Item4.Split(new char[] { '|' }))
            {
                source.ActionChannels.Add(new DefaultChannel(string.Format("Action_{0}", count), item));
                count++;
            }
            return source;
        }
        /// <summary>
        /// Item1 is the tone file path and Item2 its virtual flag. Item3 lists each MIDI item as
        /// (path, play time, alignment, padding, write time), and Item4 is the tone file's write
        /// time. The method returns early when the tone file and every item already match.
        /// </summary>
        public void UpdateMidiSection(Tuple<string, bool, List<Tuple<string, int, int, int, DateTime>>, DateTime> tone)
        {
            if (ToneFile.Value == tone.Item1 &&
                ToneFile.IsVirtualPath == tone.Item2 &&
                MidiSection.Items.Count == tone.Item3.Count &&
                ToneFile.LastWriteTime == tone.Item4 &&
                !MidiSection.Items.Where((section, index) =>
                    section.IsVirtualPath != tone.Item2 ||
                    section.Path != tone.Item3[index].Item1 ||
                    section.PlayTime != tone.Item3[index].Item2 ||
                    section.Alignment.Value != tone.Item3[index].Item3 ||
                    section.Padding.Value != tone.Item3[index].Item4 ||
                    section.LastWriteTime.Ticks != tone.Item3[index].Item5.Ticks)
                    .Any())
            { return; }
            // Any exception while switching to the real file falls back to GenerateVirtualMidi, so
            // the project still ends up matching the description.
            try
            {
                if (tone.Item2)
                { GenerateVirtualMidi(tone); }
                else
                {
                    //  Change path
                    ToneFile.IsVirtualPath = false;
                    // Value is cleared first, the list is adjusted, then Value is set to the new
                    // path. An empty-path placeholder entry is kept only while the path is empty
                    // and removed as soon as a real path is listed.
                    ToneFile.Value = string.Empty;
                    if (string.IsNullOrEmpty(tone.Item1))
                    {
                        if (!ToneFile.List.ContainsKey(string.Empty))
                        { ToneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true)); }
                    }
                    else
                    {
                        if (!ToneFile.List.ContainsKey(tone.Item1))
                        { ToneFile.List.Add(tone.Item1, new BaseOption<ToneFileInfo>(new ToneFileInfo(tone.Item1), true)); }
                        if (ToneFile.List.ContainsKey(string.Empty))
                        { ToneFile.List.Remove(string.Empty); }
                    }
                    ToneFile.Sort();
                    ToneFile.Value = tone.Item1;
                    // Once Value is set, the tone file's write time and the MIDI items are
                    // compared again, alignment and padding aside. Any difference in count, time
                    // or item fields hands over to GenerateVirtualMidi and stops here.
                    if (!string.IsNullOrEmpty(tone.Item1))
                    {
                        if (MidiSection.Items.Count != tone.Item3.Count ||
                            ToneFile.LastWriteTime != tone.Item4 ||
                            MidiSection.Items.Where((section, index) =>
                                section.IsVirtualPath != tone.Item2 ||
                                section.Path != tone.Item3[index].Item1 ||
                                section.PlayTime != tone.Item3[index].Item2 ||
                                section.LastWriteTime.Ticks != tone.Item3[index].Item5.Ticks)
                                .Any())
                        {
                            GenerateVirtualMidi(tone);
                            return;
                        }
                    }
                    // When only alignment or padding differ, they are copied by position onto the
                    // existing items.
                    if (MidiSection.Items.Where((section, index) => section.Alignment.Value != tone.Item3[index].Item3 || section.Padding.Value != tone.Item3[index].Item4).Any())
                    {
                        for (var count = 0; count < tone.Item3.Count; count++)
                        {
                            if (MidiSection.Items.Count > count)
                            {
                                MidiSection.Items[count].Alignment.Value = tone.Item3[count].Item3;
                                MidiSection.Items[count].Padding.Value = tone.Item3[count].Item4;
                            }
                        }
                    }
                }
            }
            catch
            {
                GenerateVirtualMidi(tone);
            }
        }
        /// <summary>
        /// Makes the tone file and MIDI items mirror the description exactly. The item count is
        /// trimmed from the end or padded with empty placeholders; example: 5 items and 3 described
        /// removes index 4, then index 3. Each item is then overwritten and marked virtual, and the
        /// tone list swaps its empty-path placeholder for the described path before sorting.
        /// </summary>
        private void GenerateVirtualMidi(Tuple<string, bool, List<Tuple<string, int, int, int, DateTime>>, DateTime> tone)
        {
            ToneFile.IsVirtualPath = true;
            ToneFile.Value = tone.Item1;
            ToneFile.LastWriteTime = tone.Item4;
            while (MidiSection.Items.Count > tone.Item3.Count)
            { RemoveMidiSection(MidiSection.Items.Count - 1); }
            while (tone.Item3.Count > MidiSection.Items.Count)
            { AddMidiSection(string.Empty, 0, new byte[0], MidiSection.Items.Count); }
            for (var count = 0; count < tone.Item3.Count; count++)
            {
                MidiSection.Items[count].IsVirtualPath = true;
                MidiSection.Items[count].Path = tone.Item3[count].Item1;
                MidiSection.Items[count].MIDIPlayTime = tone.Item3[count].Item2;
                MidiSection.Items[count].Alignment.Value = tone.Item3[count].Item3;
                MidiSection.Items[count].Padding.Value = tone.Item3[count].Item4;
                MidiSection.Items[count].LastWriteTime = tone.Item3[count].Item5;
            }
            if (ToneFile.List.ContainsKey(string.Empty))
            { ToneFile.List.Remove(string.Empty); }
            if (!ToneFile.List.ContainsKey(tone.Item1))
            { ToneFile.List.Add(new KeyValuePair<string, BaseOption<ToneFileInfo>>(tone.Item1, new BaseOption<ToneFileInfo>(new ToneFileInfo(tone.Item1), true))); }
            ToneFile.Sort();
        }
        /// <summary>
        /// Adds sections for the labels of the source at file, found by path alone or created. The
        /// optional action wraps each mutation; by default it calls the mutation directly. A
        /// negative offset leaves the new sections at the end; otherwise they are moved to
        /// consecutive positions starting at offset.
        /// </summary>
        public void AddActionSection(string file, int offset, List<string> labels = null, bool isVirtualPath = false, System.Action<System.Action> action = null)
        {
            System.Action<System.Action> action1 = action ?? (item => item());
            var newActionSource = false;
            try
            {
                // Returns without changes when even one more section would exceed
                // ActionSection.Max.
                if (ActionSection.Items.Count + 1 > ActionSection.Max) { return; }
                ActionSource actionSource = null;
                foreach (var source in ActionSection.ActionSources)
                { if (source.Path.Value == file) { actionSource = source; break; } }
                if (actionSource == null)
                {
                    newActionSource = true;
                    actionSource = ActionSection.Add(file, isVirtualPath);
                }
                // The caller's labels are used only for a virtual source, and only when they are
                // given; otherwise all of the source's channel labels are used. Labels that
                // already have a section for this source are then removed.
                var actionLabels = (isVirtualPath || actionSource.IsVirtualPath) && labels != null ? labels : actionSource.ActionChannels.Select(channel => channel.Label).ToList();
                foreach (var actionLabel in actionLabels.Where(actionLabel => ActionSection.Items.Any(section => section.ActionSource.Equals(actionSource) && section.ActionLabel == actionLabel)).ToList())
                { actionLabels.Remove(actionLabel); }

                // When labels are given, the result is filtered to them in the caller's order.
                if (labels != null)
                { actionLabels = labels.Where(label => actionLabels.Contains(label)).ToList(); }
                foreach (var actionLabel in actionLabels)
                {
                    // Uses continue rather than break, but Items only grows, so once the limit is
                    // hit every remaining label is skipped.
                    if (ActionSection.Items.Count + 1 > ActionSection.Max) { continue; }
                    action1(() =>
                    {
                        AddActionSection(actionSource, actionLabel);
                        // Takes the last item as the one just added, relying on the add appending
                        // to the end of Items.
                        var actionSection = ActionSection.Items[ActionSection.Items.Count - 1];
                        if (offset >= 0)
                        {
                            ModifyActionSection(offset, actionSection);
                            // offset is captured by the lambda, so each increment carries over to
                            // the next label. Example: offset 2 with labels a and b places a at 2
                            // and b at 3.
                            offset++;
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                if (newActionSource)
                { action1(() => ActionSection.ActionSources.RemoveAt(ActionSection.ActionSources.Count - 1)); }
                throw new Exception(ex.Message, ex);
            }
        }
        public void AddStep(int sentenceKey, ISection section)
        {
            try
            {
                Sentences.AddStep(sentenceKey, section);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void InsertStep(int stepIndex, ISection section, int sentenceIndex, int stepIndexOfSentence, bool isNewSentence)
        {
            try
            {
                Sentences.InsertStep(stepIndex, section, sentenceIndex, stepIndexOfSentence, isNewSentence);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion

        #region Remove Method
        public void RemoveVoiceSection(int index)
        {
            try
            {
                VoiceSection.RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void RemoveMidiSection(int index)
        {
            try
            {
                MidiSection.RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion

        #region Modify Method
        /// <summary>
        /// Moves the given section from its current Index to index. The Modify methods below work
        /// the same way for their own collections.
        /// </summary>
        public void ModifyVoiceSection(int index, Voice_Section sourceSection)
        {
            try
            {
                VoiceSection.Move(sourceSection.Index, index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void ModifyUserDefinedSection(int index, Abstract_UserDefined_Section<UserDefined_Section> sourceSection)
        {
            try
            {
                UserDefinedSection.Move(sourceSection.Index, index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void ModifyCyberonVoiceRecognitionSection(int index, CyberonVoiceRecognition_Section sourceSection)
        {
            try
            {
                CyberonVoiceRecognitionSection.Move(sourceSection.Index, index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void ModifyLEDStripSection(int index, LEDStrip_Section sourceSection)
        {
            try
            {
                LEDStripSection.Move(sourceSection.Index, index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void ModifyActionSection(int index, Action_Section sourceSection)
        {
            try
            {
                ActionSection.Move(sourceSection.Index, index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void ModifyMidiSection(int index, Midi_Section sourceSection)
        {
            try
            {
                MidiSection.Move(sourceSection.Index, index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion

        #region Remove Method
        public void RemoveUserDefinedSection(int index)
        {
            try
            {
                UserDefinedSection.RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void RemoveCyberonVoiceRecognitionSection(int index)
        {
            try
            {
                CyberonVoiceRecognitionSection.RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void RemoveLEDStripSection(int index)
        {
            try
            {
                LEDStripSection.RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void RemoveRecordSection(int index)
        {
            try
            {
                RecordSection.RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void RemoveActionSection(int index)
        {
            try
            {
                ActionSection.RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Throws a wrapped KeyNotFoundException for a type that was not registered, just as
        /// AddReservedSection does.
        /// </summary>
        public void RemovReservedSection(UserDefinedSectionTypes sectionType, int index)
        {
            try
            {
                ReservedSections[sectionType].RemoveAt(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion

        #region Sentence
        public void RemoveStep(int index)
        {
            try
            {
                Sentences.RemoveStep(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void RemoveSentence(int index)
        {
            try
            {
                Sentences.RemoveSentence(index);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void ModifySentence_Insert_Front(Step step, int sentenceNo)
        {
            try
            {
                Sentences.ModifySentence_Insert_Front(step, sentenceNo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        public void ModifySentence_Insert_Back(Step step, int sentenceNo)
        {
            try
            {
                Sentences.ModifySentence_Insert_Back(step, sentenceNo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion

        #region Generate
        /// <summary>
        /// Builds a standalone mute voice section from the project's chip and rule table without
        /// adding it to the project.
        /// </summary>
        public Voice_Section GenerateMuteSection(int muteLength)
        {
            return new Voice_Section(Info.Chip.Value, muteLength, RuleTable);
        }
        /// <summary>
        /// Builds a standalone mark section from the project's chip and rule table without adding
        /// it to the project.
        /// </summary>
        public MarkSection GenerateMarkSection(int number)
        {
            return new MarkSection(Info.Chip.Value, number, RuleTable);
        }
        #endregion

        #region Build
        private void _binGenerater_ProgressChanged(object sender, ProgressChangedEventArgs e) { ProgressChanged?.Invoke(sender, e); }
        /// <summary>
        /// The progress relay is attached before the permission check, so both the success path and
        /// the catch block detach it. Without that, the handler would stay subscribed across
        /// builds. A protected path for a user who is not an administrator fails with error E000A.
        /// </summary>
        public BuildProjectResult Build(string path, BuildProjectConfigure configure)
        {
            try
            {
                if (BinGenerater != null)
                {
                    BinGenerater.ProgressChanged += _binGenerater_ProgressChanged;
                    if (SystemInfo.AreAccessRulesProtected(path) && !SystemInfo.IsUserAdministrator)
                    { throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, path ?? "")); }
                    var result = BinGenerater.Build(path, this, configure);
                    BinGenerater.ProgressChanged -= _binGenerater_ProgressChanged;
                    return result;
                }
                return BuildProjectResult.DefaultValue(this);
            }
            catch (Exception ex)
            {
                if (BinGenerater != null)
                { BinGenerater.ProgressChanged -= _binGenerater_ProgressChanged; }
                throw new Exception(ex.Message, ex);
            }
        }
        public void GenerateDemoQc(string qcFilePath, string spiProjectPath, bool onlyBuild = false, bool download = false)
        {
            try
            {
                if (BinGenerater != null)
                {
                    BinGenerater.ProgressChanged += _binGenerater_ProgressChanged;
                    if (SystemInfo.AreAccessRulesProtected(qcFilePath) && !SystemInfo.IsUserAdministrator)
                    { throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, qcFilePath ?? "")); }
                    // onlyBuild forces ExportTypes.WithBinFile; otherwise the project's configured
                    // export type is used.
                    BinGenerater.GenerateDemoQc(this, qcFilePath, spiProjectPath, onlyBuild ? ExportTypes.WithBinFile : Info.Export.Value, download);
                    BinGenerater.ProgressChanged -= _binGenerater_ProgressChanged;
                }
            }
            catch (Exception ex)
            {
                if (BinGenerater != null)
                { BinGenerater.ProgressChanged -= _binGenerater_ProgressChanged; }
                throw new Exception(ex.Message, ex);
            }
        }
        public void QCodeBuild(string qcFilePath, string spiProjectPath, string spiBinFilePath, bool onlyBuild = false, CancellationToken cancellationToken = default)
        {
            try
            {
                if (BinGenerater != null)
                {
                    BinGenerater.ProgressChanged += _binGenerater_ProgressChanged;
                    if (SystemInfo.AreAccessRulesProtected(qcFilePath) && !SystemInfo.IsUserAdministrator)
                    { throw new Exception(MessageFactory.GetMaessage(ErrorCode.E000A, qcFilePath ?? "")); }
                    // Passes a fixed tool string and the caller's cancellation token to the
                    // generator.
                    BinGenerater.QCodeBuild(this, qcFilePath, spiProjectPath, spiBinFilePath, "SPI_Encoder 2.14", cancellationToken);
                    BinGenerater.ProgressChanged -= _binGenerater_ProgressChanged;
                }
            }
            catch (Exception ex)
            {
                if (BinGenerater != null)
                { BinGenerater.ProgressChanged -= _binGenerater_ProgressChanged; }
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// Runs the rule table's InitializeRule through Excuse.
        /// </summary>
        public void Initialize()
        { RuleTable.InitializeRule.Excuse(); }
        /// <summary>
        /// Runs reload rules only for enabled sections. The tone file reload is tied to
        /// MidiSection.Enabled, while record, LED string, voice-tag and reserved sections are not
        /// reloaded here.
        /// </summary>
        public void Reload()
        {
            if (VoiceSection.Enabled)
            { RuleTable.VoiceSectionsReloadRule.Excuse(); }
            if (MidiSection.Enabled)
            { RuleTable.MidiSectionsReloadRule.Excuse(); }
            if (MidiSection.Enabled)
            { RuleTable.ToneFileReloadRule.Excuse(); }
            if (ActionSection.Enabled)
            { RuleTable.ActionSectionsReloadRule.Excuse(); }
            if (LEDStripSection.Enabled)
            { RuleTable.LEDStripSectionReloadRule.Excuse(); }
            if (UserDefinedSection.Enabled)
            { RuleTable.UserDefinedSectionsReloadRule.Excuse(); }
            if (CyberonVoiceRecognitionSection.Enabled)
            { RuleTable.CyberonVoiceRecognitionsSectionReloadRule.Excuse(); }
        }
        /// <summary>
        /// The version strings are passed to the writer as given. Callers may override them.
        /// </summary>
        public void Writer(string path,string major = "2", string minor = "14", string nyBuild = "250828", string revision = "00")
        {
            ProjectWriter.Writer(path, this,major,minor,nyBuild,revision);
        }
        public void WriterXmlDocument(Stream stream, string major = "2", string minor = "14", string nyBuild = "250828", string revision = "00")
        {
            ProjectWriter.Writer(stream, this, major, minor, nyBuild, revision, false);
        }
        /// <summary>
        /// Always builds a factory rule table, never RulesTable_Null, even if the constructor used
        /// one. The table is replaced first and then pushed into Info, every section, the
        /// sentences, the tone file and each reserved entry, so all of them share it. Generator and
        /// writer are swapped last.
        /// </summary>
        internal void ChangeRuleTable(ChipSeries series)
        {
            RuleTable = ProjectFactory.GetRulesTable(series, this);
            Info.ChangeRuleTable(series, RuleTable);
            VoiceSection.ChangeRuleTable(series, RuleTable);
            MidiSection.ChangeRuleTable(series, RuleTable);
            ActionSection.ChangeRuleTable(series, RuleTable);
            UserDefinedSection.ChangeRuleTable(series, RuleTable);
            CyberonVoiceRecognitionSection.ChangeRuleTable(series, RuleTable);
            LEDStringSection.ChangeRuleTable(series, RuleTable);
            LEDStripSection.ChangeRuleTable(series, RuleTable);
            VoiceTagSection.ChangeRuleTable(series, RuleTable);
            RecordSection.ChangeRuleTable(series, RuleTable);
            Sentences.ChangeRuleTable(RuleTable);
            ToneFile.ChangeRuleTable(RuleTable);

            foreach (var item in ReservedSections)
            { item.Value.ChangeRuleTable(series, RuleTable); }
            BinGenerater = ProjectFactory.GetBinGenerate(series);
            ProjectWriter = ProjectFactory.GetProjectWriter(series);
        }
        public void LanguageChange()
        {
            Info.LanguageChange();
            ToneFile.LanguageChange();
        }

        /// <summary>
        /// Fills any zero RomSize from loaded data. Voice and MIDI sizes come from the factory's
        /// chip-specific calculation on the data length; action and LED strip use the raw record
        /// length, and user-defined and voice-recognition use the ResourceData length. It returns
        /// false if any item is still 0 afterwards. Every item is still processed after the first
        /// failure.
        /// </summary>
        public bool UpdateRomSize()
        {
            var flag = true;
            foreach (var item in VoiceSection.Items)
            {
                if (item.RomSize == 0)
                {
                    if (item.Record?.Data != null && item.Record.Data.Length > 0)
                    { item.RomSize = ProjectFactory.CalculationVoiceSectionRomSize(Info.Chip.Value, item.Record.Data.Length); }
                }
                if (item.RomSize == 0) { flag = false; }
            }
            foreach (var item in MidiSection.Items)
            {
                if (item.RomSize == 0)
                {
                    if (item.Record?.Data != null && item.Record.Data.Length > 0)
                    { item.RomSize = ProjectFactory.CalculationMidiSectionRomSize(Info.Chip.Value, item.Record.Data.Length); }
                }
                if (item.RomSize == 0) { flag = false; }
            }
            foreach (var item in ActionSection.Items)
            {
                if (item.RomSize == 0)
                {
                    if (item.Record?.Data != null && item.Record.Data.Length > 0)
                    { item.RomSize = item.Record.Data.Length; }
                }
                if (item.RomSize == 0) { flag = false; }
            }
            foreach (var item in LEDStripSection.Items)
            {
                if (item.RomSize == 0)
                {
                    if (item.Record?.Data != null && item.Record.Data.Length > 0)
                    { item.RomSize = item.Record.Data.Length; }
                }
                if (item.RomSize == 0) { flag = false; }
            }
            foreach (var item in UserDefinedSection.Items)
            {
                if (item.RomSize == 0)
                {
                    if (item.ResourceData != null && item.ResourceData.Length > 0)
                    { item.RomSize = item.ResourceData.Length; }
                }
                if (item.RomSize == 0) { flag = false; }
            }
            foreach (var item in CyberonVoiceRecognitionSection.Items)
            {
                if (item.RomSize == 0)
                {
                    if (item.ResourceData != null && item.ResourceData.Length > 0)
                    { item.RomSize = item.ResourceData.Length; }
                }
                if (item.RomSize == 0) { flag = false; }
            }
            return flag;
        }
    }
}
