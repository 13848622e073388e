/*
 * Keeps an NY5 project consistent as its sections and settings change: on reload from disk, on
 * path changes, on section removal, on per-section toggles (AD5, PCT, QIO signal, split, mark,
 * factor), on project-wide toggles, and on selection. A section rule first re-evaluates the
 * options that depend on the changed one. It then recomputes the project-level AD5, PCT, split and
 * mark information, and clears the section's status. When Project.Info.MultiChange is set, the QIO
 * signal, split, mark and factor rules also push the new value to the other sections, with a Lock
 * flag guarding against re-entry during that push. Reading audio always goes through the
 * path-keyed caches in EncodeFactory before touching the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using System.IO;
using Quaneno.Core;
using Quaneno.Audio.Encode;
using Quaneno.Tools;
using System.Speech.AudioFormat;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// NY5 ReloadSection
    /// </summary>
    internal class NY5Rule_ReloadSection : AbstractRule<string>
    {
        public NY5Rule_ReloadSection(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // Removals are deferred until after the loop, so the section collection is not changed
            // while it is being enumerated.
            List<Section> removeSections = new List<Section>();
            foreach (Section section in Project.VoiceSection.Items)
            {
                // A missing file queues its section for removal.
                if (File.Exists(section.Path.Value))
                {
                    try
                    {
                        var lastWriteTime = File.GetLastWriteTime(section.Path.Value);
                        // Only a changed write time triggers a re-read. Sections with unchanged
                        // files are not touched.
                        if (section.LastWriteTime != lastWriteTime)
                        {
                            V5xFile v5xFile = null;
                            // The V5X attempt happens only under the NYUniversalSDK tool. Under
                            // any other tool every file goes through the raw-audio branch.
                            if (Project.VoiceSection.ToolId == ToolId.NYUniversalSDK)
                            {
                                // Item2 is the cached record for this path, or null when the path
                                // has not been read yet.
                                var recordItems = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(section.Path.Value);
                                if (recordItems.Item2 != null)
                                {
                                    v5xFile = recordItems.Item2.Source as V5xFile;
                                }
                                else
                                {
                                    // The read asks explicitly for FileType.V5X. A result that is
                                    // not a V5xFile becomes null, is not cached, and sends the
                                    // section to the raw-audio branch.
                                    v5xFile = AudioManager.Read(section.Path.Value, new AudioReadConfigure() { FileType = FileType.V5X}).AudioSource as V5xFile;
                                    if (v5xFile != null)
                                    {
                                        EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(section.Path.Value, v5xFile);
                                    }
                                }
                            }
                            if (v5xFile != null)
                            {
                                section.ModifySectionData(v5xFile, v5xFile.FileInfo.SamplesPerSecond);
                                // Reload stores the new write time, so an unchanged file is
                                // skipped on the next reload.
                                section.Reload(lastWriteTime, v5xFile.FileInfo.SamplesPerSecond);
                                UpdateOption(section);
                            }
                            else
                            {
                                IRawAudioSource rawAudioSource = null;
                                var recordItems = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(section.Path.Value);
                                if (recordItems.Item2 != null)
                                {
                                    rawAudioSource = recordItems.Item2.Source;
                                }
                                else
                                {
                                    rawAudioSource = AudioManager.Read(section.Path.Value, new AudioReadConfigure()).AudioSource as IRawAudioSource;
                                    if (rawAudioSource != null)
                                    {
                                        EncodeFactory.AUDIO_SOURCE_RECORDS.Add(section.Path.Value, rawAudioSource);
                                    }
                                }
                                // Three conditions must all hold to keep the section: the file
                                // decodes as raw audio, the chip family has constants, and the
                                // generated file config is supported. ContainsKey guards the
                                // indexer against KeyNotFoundException. Any failure queues the
                                // section for removal.
                                if (rawAudioSource != null &&
                                    EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(Project.Info.Chip.Value) &&
                                    VoiceEncodeManager.IsFileSupport(EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION[Project.Info.Chip.Value].GenerateFileConfig(section.Path.Value, rawAudioSource)))
                                {
                                    section.ModifySectionData(rawAudioSource);
                                    section.Reload(lastWriteTime, rawAudioSource);
                                    UpdateOption(section);
                                }
                                else
                                {
                                    removeSections.Add(section);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception while reading or applying rules removes the section
                        // instead of aborting the reload of the others.
                        removeSections.Add(section);
                    }
                }
                else
                {
                    removeSections.Add(section);
                }
            }
            // Reversing the list removes the sections that came later in the list first. If Index
            // is the list position, earlier indices stay valid: removing 2 before 0 leaves 0
            // pointing at the same section.
            removeSections.Reverse();

            if (removeSections.Count > 0)
            {
                foreach (var section in removeSections)
                {
                    Project.RemoveVoiceSection(section.Index);
                }
            }
        }

        /// <summary>
        /// 更新需要修改的選項
        /// </summary>
        private void UpdateOption(Section section)
        {
            // Reload passes false to ModifyFunction and to the NX1 rules. The path-change rule
            // below passes true and the section's Editable flag instead.
            GlobalRule.ModifyFunction(section, Project.Info.Chip.Value, false);
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.ClearSectionStatus(section, Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_NX1SubbandBandwidthRule(section, false);
            GlobalRule.Section_NX1FactorRule(section, false);
        }
    }
    /// <summary>
    /// NY5 Before Section Path Changed
    /// </summary>
    internal class NY5Rule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY5Rule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // A path that does not exist is accepted without a check.
            if (File.Exists(Value))
            {
                // A non-null result is the other section's file that already uses this path.
                // Throwing E0005 returns both paths to the caller.
                string duplicatedFile = Project.VoiceSection.IsDuplicatedFile(Value);
                if (duplicatedFile != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, Value, duplicatedFile));
                }
                // Any return value of this check is not used here.
                EncodeFactory.IsSupportFile(Value, Project.Info.Chip.Value, Project.VoiceSection.ToolId);
            }
        }
    }
    /// <summary>
    /// NY5 Section Path Changed
    /// </summary>
    internal class NY5Rule_SectionPathChanged : AbstractSectionRule<string>
    {
        public NY5Rule_SectionPathChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // Nothing happens for a path that does not exist, so the section keeps its current
            // data.
            if (File.Exists(Value))
            {
                V5xFile v5xFile = null;
                // The raw-audio cache is looked up first. The V5X route is taken only under
                // NYUniversalSDK and only when this path has no raw record, so a path already
                // cached as raw audio is always treated as raw.
                var recordItems = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(Value);

                IRawAudioSource rawAudioSource;
                if (Project.VoiceSection.ToolId == ToolId.NYUniversalSDK && recordItems.Item2 == null)
                {
                    var encodedRecordItems = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(Value);
                    if (encodedRecordItems.Item2 != null)
                    {
                        v5xFile = encodedRecordItems.Item2.Source as V5xFile;
                    }
                    else
                    {
                        v5xFile = AudioManager.Read(Value, new AudioReadConfigure() { FileType = FileType.V5X }).AudioSource as V5xFile;
                        if (v5xFile != null)
                        {

                            EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(Value, v5xFile);
                        }
                    }
                }
            
                if (v5xFile != null)
                {
                    // The section data is replaced, but unlike the reload rule no write time is
                    // stored here.
                    Section.ModifySectionData(v5xFile, v5xFile.FileInfo.SamplesPerSecond);
                    UpdateOption();
                }
                else
                {
                    // The raw record found at the start is reused when there is one, so the file
                    // is not read twice.
                    if (recordItems.Item2 != null)
                    {
                        rawAudioSource = recordItems.Item2.Source;
                    }
                    else
                    {
                        rawAudioSource = AudioManager.Read(Value, new AudioReadConfigure()).AudioSource as IRawAudioSource;
                        if (rawAudioSource != null)
                        {
                            EncodeFactory.AUDIO_SOURCE_RECORDS.Add(Value, rawAudioSource);
                        }
                    }
                    // A file that reads as neither V5X nor raw audio leaves the section unchanged
                    // and raises no error.
                    if (rawAudioSource != null)
                    {
                        Section.ModifySectionData(rawAudioSource);
                        UpdateOption();
                    }
                }
            }
        }
        /// <summary>
        /// 更新需要修改的選項
        /// </summary>
        private void UpdateOption()
        {
            // Passing true and the section's Editable flag lets these rules take the section's
            // editability into account. Reload passes false instead.
            GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_NX1SubbandBandwidthRule(Section, Section.Editable);
            GlobalRule.Section_NX1FactorRule(Section, Section.Editable);
        }
    }
    /// <summary>
    /// NY5 Remove Section Changed
    /// </summary>
    internal class NY5Rule_RemoveSectionChanged : AbstractRule<Section>
    {
        public NY5Rule_RemoveSectionChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // After a section is removed, the project-level AD5, PCT, split and mark information
            // is recomputed over the section list, and the ROM size is recalculated last.
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.CalculateRomSize(Project.VoiceSection);
        }
    }
    /// <summary>
    /// NY5 AD5 Section Changed
    /// </summary>
    internal class NY5Rule_SectionAd5Changed : AbstractSectionRule<bool>
    {
        public NY5Rule_SectionAd5Changed(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // Turning AD5 on or off re-evaluates the section's PCT, QIO signal, mark, factor and
            // split options. Only after that are the project-level totals recomputed.
            GlobalRule.Section_PCTRule(Section, false);
            GlobalRule.Section_QIOSignalRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_FactorRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
    /// <summary>
    /// NY5 PCT Section Changed
    /// </summary>
    internal class NY5Rule_SectionPctChanged : AbstractSectionRule<bool>
    {
        public NY5Rule_SectionPctChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // Turning PCT off is overridden for one case: a 256-sample format at a rate above
            // 44100 Hz. For example, a 48000 Hz file with SampleCount 256 gets PCT set back to
            // true on its NY511 option, while a 44100 Hz file keeps it off. The
            // SpeechAudioFormatInfo cast is reached only after the first two tests pass.
            if (Value == false && Section.RawAudioSource.Format.SampleCount == 256 && ((SpeechAudioFormatInfo)Section.RawAudioSource.Format).SamplesPerSecond > 44100)
                ((NY5Option)Section.Options[ChipFamily.NY511]).PCT.Value = true;
            // The dependent options are re-evaluated after the possible override, so they see the
            // final PCT value.
            GlobalRule.Section_AD5Rule(Section, false);
            GlobalRule.Section_LoopRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_QIOSignalRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Section_FactorRule(Section, Project.Info.Chip.Value);
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
    /// <summary>
    /// NY5 QIO Signal Section Changed
    /// </summary>
    internal class NY5Rule_SectionQIOSignalhanged : AbstractSectionRule<ChModeTypes>
    {
        /// <summary>
        /// Set only while this rule pushes the new value to the other sections. If that push raises
        /// this same rule instance again, the set flag stops it from pushing once more.
        /// </summary>
        protected bool Lock { get; private set; }
        public NY5Rule_SectionQIOSignalhanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // A QIO signal change re-checks AD5 and PCT for this section and for the project
            // information before the section status is cleared.
            GlobalRule.Section_AD5Rule(Section, false);
            GlobalRule.Section_PCTRule(Section, false);
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            // The value is copied to the other sections only when multi-change is on and no push
            // is already running.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;
                GlobalRule.Sections_QioSignalRule(Section, Project.VoiceSection, Value);
                Lock = false;
            }
        }
    }
    /// <summary>
    /// NY5 Split Section Changed
    /// </summary>
    internal class NY5Rule_SectionSplitChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; }
        public NY5Rule_SectionSplitChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // A split change re-checks the mark option, and the mark rule below re-checks split.
            // Both project-level totals are then recomputed.
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            // The Lock flag and MultiChange together decide whether the split value is pushed to
            // the other sections, and keep that push from starting a nested one.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;
                GlobalRule.Sections_SplitRule(Section, Project.VoiceSection, Value);
                Lock = false;
            }
        }
    }
    /// <summary>
    /// NY5 Mark Section Changed
    /// </summary>
    internal class NY5Rule_SectionMarkChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; }
        public NY5Rule_SectionMarkChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // A mark change re-checks split, the counterpart of the split rule above.
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value, false);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            // The mark value is copied to the other sections only under multi-change, guarded by
            // Lock against a nested push.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;
                GlobalRule.Sections_MarkRule(Section, Project.VoiceSection, Value);
                Lock = false;
            }
        }
    }
    /// <summary>
    /// NY5 AD5 Information Changed
    /// </summary>
    internal class NY5Rule_InfAd5Changed : AbstractSectionRule<bool>
    {
        public NY5Rule_InfAd5Changed(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // Turning AD5 on for the project applies the enabled rule across all sections, and
            // turning it off applies the disabled rule. Both receive the current Info.AD5.Enabled
            // state.
            if (Value)
            {
                GlobalRule.Section_AD5_EnabledRule(Project.VoiceSection, Project.Info.AD5.Enabled);
            }
            else
            {
                GlobalRule.Section_AD5_DisabledRule(Project.VoiceSection, Project.Info.AD5.Enabled);
            }
        }
    }
    /// <summary>
    /// NY5 PCT Information Changed
    /// </summary>
    internal class NY5Rule_InfPctChanged : AbstractSectionRule<bool>
    {
        public NY5Rule_InfPctChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // The project PCT toggle picks the enabled or disabled rule for every section, passing
            // Info.PCT.Enabled either way.
            if (Value)
            {
                GlobalRule.Section_PCT_EnabledRule(Project.VoiceSection, Project.Info.PCT.Enabled);
            }
            else
            {
                GlobalRule.Section_PCT_DisabledRule(Project.VoiceSection, Project.Info.PCT.Enabled);
            }
        }
    }
    /// <summary>
    /// NY5 Split Information Changed
    /// </summary>
    internal class NY5Rule_InfSplitChanged : AbstractSectionRule<bool>
    {
        public NY5Rule_InfSplitChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // The project split toggle picks the enabled or disabled rule for every section,
            // passing Info.Split.Enabled.
            if (Value)
            {
                GlobalRule.Section_Split_EnabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            }
            else
            {
                GlobalRule.Section_Split_DisabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            }
        }
    }
    /// <summary>
    /// NY5 Mark Information Changed
    /// </summary>
    internal class NY5Rule_InfMarkChanged : AbstractSectionRule<bool>
    {
        public NY5Rule_InfMarkChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // The project mark toggle picks the enabled or disabled rule for every section,
            // passing Info.Mark.Enabled.
            if (Value)
            {
                GlobalRule.Section_Mark_EnabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            }
            else
            {
                GlobalRule.Section_Mark_DisabledRule(Project.VoiceSection, Project.Info.Mark.Enabled);
            }
        }
    }
    /// <summary>
    /// NY5 Factor Changed
    /// </summary>
    internal class NY5Rule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
    {
        protected bool Lock { get; private set; }
        public NY5Rule_SectionFactorChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // A factor change only clears the section status, and under multi-change copies the
            // factor to the other sections, guarded by Lock.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;
                GlobalRule.Sections_FactorRule(Section, Project.VoiceSection, Value);
                Lock = false;
            }
        }
    }
    /// <summary>
    /// NY5 Is Selected Section Changed
    /// </summary>
    internal class NY5Rule_SectionIsSelectedChanged : AbstractSectionRule<bool>
    {
        public NY5Rule_SectionIsSelectedChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // Sums RomSize over the selected sections only. For example, selected sections of 100
            // and 250 with one unselected give 350, and no selection gives 0.
            Project.VoiceSection.SelectedRomSize = Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Sum(item => item.RomSize);
        }
    }
}
