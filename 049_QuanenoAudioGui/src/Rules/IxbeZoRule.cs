/*
 * Keeps an IxbeZo project consistent when it is initialized, when its chip family changes, when
 * its sections are reloaded from disk, and before a section's path is replaced. Each rule holds
 * the project it was built with and does its work in Excuse. The rules derived from AbstractRule
 * or AbstractSectionRule act on the Value their base class holds. The reload rule walks every
 * section and re-reads only files whose write time has changed, reusing the path-keyed caches in
 * EncodeFactory. It collects the sections that cannot be reloaded and removes them only after the
 * walk ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using System.IO;
using Quaneno.Core;
using Quaneno.Audio.Encode;
using Quaneno.Tools;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// NY5 Plus Initialize
    /// </summary>
    internal class IxbeZoRule_Initialize : IRule
    {
        /// <summary>
        /// 專案行為
        /// </summary>
        protected VoiceSectionProject Project { get; }
        public IxbeZoRule_Initialize(VoiceSectionProject project)
        {
            Project = project;
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public void Excuse()
        {
            // The project information is reset first, then the section list.
            Project.Info.Initialize();
            Project.VoiceSection.Initialize();
        }
    }
    /// <summary>
    /// NY5 Plus IC體改變
    /// </summary>
    internal class IxbeZoRule_ICBodyChange : AbstractRule<ChipFamily>
    {
        public IxbeZoRule_ICBodyChange(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
         
            // The rule table is switched to the new chip family before any section rule runs.
            // Later calls pass either Value or Project.Info.Chip.Value as the chip, so they act on
            // the same family only if the chip info already holds Value by this point.
            Project.ChangeRuleTable(Value);
            // The per-section rules run first and Info_Rule runs after them, so the project-level
            // information is derived from section options that have already been updated.
            // ClearStatus runs last.
            GlobalRule.Section_NX1SubbandBandwidthRule(Project.VoiceSection);
            GlobalRule.Section_NX1SubbandBitRateRule(Project.VoiceSection);
            GlobalRule.Section_QIOSignalRule(Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_SplitRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_AD5Rule(Project.VoiceSection, false);
            GlobalRule.Section_PCTRule(Project.VoiceSection, false);
            GlobalRule.Section_LoopRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_FactorRule(Project.VoiceSection, Value);
            GlobalRule.Section_OptimizerRule(Project.VoiceSection, Value);
            GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info);
            GlobalRule.Section_NX1FactorRule(Project.VoiceSection);
            GlobalRule.Section_NX1BitRateRule(Project.VoiceSection);
            GlobalRule.Section_NX1BandwidthRule(Project.VoiceSection);
            GlobalRule.ClearStatus(Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
    /// <summary>
    /// NY5 Plus Reload Section
    /// </summary>
    internal class IxbeZoRule_ReloadSection : AbstractRule<string>
    {
        public IxbeZoRule_ReloadSection(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // Sections to drop are only collected here and removed after the loop, so the
            // collection being enumerated is not changed during the foreach.
            List<Section> removeSections = new List<Section>();
            foreach (Section section in Project.VoiceSection.Items)
            {
                // A section whose file no longer exists is queued for removal.
                if (File.Exists(section.Path.Value))
                {
                    try
                    {
                        var lastWriteTime = File.GetLastWriteTime(section.Path.Value);
                        // Only a file whose write time differs from the one stored at its last
                        // load is read again. A section with an unchanged file is left exactly as
                        // it is.
                        if (section.LastWriteTime != lastWriteTime)
                        {
                            V5pxFile v5xFile = null;
                            // The encoded V5pxFile route is tried only for the NYUniversalSDK
                            // tool. Under any other tool v5xFile stays null and the raw-audio
                            // branch below is taken.
                            if (Project.VoiceSection.ToolId == ToolId.NYUniversalSDK)
                            {
                                // Search returns a tuple whose Item2 is the cached record for this
                                // path. A null Item2 means the path is not cached, so the file is
                                // read and then added to the cache.
                                var recordItems = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(section.Path.Value);
                                if (recordItems.Item2 != null)
                                {
                                    v5xFile = recordItems.Item2.Source as V5pxFile;
                                }
                                else
                                {
                                    // The as cast yields null when the file is not a V5pxFile. No
                                    // cache entry is then added, and the section falls through to
                                    // the raw-audio branch.
                                    v5xFile = AudioManager.Read(section.Path.Value, new AudioReadConfigure()).AudioSource as V5pxFile;
                                    if (v5xFile != null)
                                    {
                                        EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(section.Path.Value, v5xFile);
                                    }
                                }
                            }
                            if (v5xFile != null)
                            {
                                section.ModifySectionData(v5xFile, v5xFile.FileInfo.SamplesPerSecond);
                                // Reload stores the new write time, so the next reload skips this
                                // section until the file changes again.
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
                                // The section is kept only if the file decodes as raw audio, the
                                // current chip family has an entry in the constant collection, and
                                // the file config generated for it is supported. ContainsKey is
                                // checked before the indexer so an unknown family cannot throw
                                // KeyNotFoundException here.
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
                        // An exception from reading the file or from applying the section rules
                        // drops the section instead of stopping the whole reload.
                        removeSections.Add(section);
                    }
                }
                else
                {
                    removeSections.Add(section);
                }
            }
            // Sections are collected in list order, so reversing removes the highest ones first.
            // If Index follows list position, this keeps the earlier indices valid: with sections
            // 1 and 3 to remove, 3 goes first and 1 still names the same section.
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
            // The section's function options are set for the chip first. The project information
            // is then recomputed across all sections, and the section's status is cleared.
            GlobalRule.ModifyFunction(section, Project.Info.Chip.Value, false);
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.ClearSectionStatus(section, Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_NX1SubbandBandwidthRule(section, false);
            GlobalRule.Section_NX1FactorRule(section, false);
        }
    }
    /// <summary>
    /// NY5 Plus Before Section Path Changed
    /// </summary>
    internal class IxbeZoRule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public IxbeZoRule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project)
        {
        }
        /// <summary>
        /// Excuse Rule
        /// </summary>
        public override void Excuse()
        {
            // A path that does not exist passes without any check.
            if (File.Exists(Value))
            {
                // A non-null result names the file already used by another section. Throwing E0005
                // with both paths hands the rejection back to the caller.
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
}
