/*
 * Re-reads every section whose file has changed on disk and drops sections that can no longer be
 * used. A section whose file's last write time matches the stored one is left untouched. When the
 * times differ, the audio is taken from the raw-source cache or read from disk, checked against
 * the current chip's file configuration, and loaded into the section. A section is marked for
 * removal when its file is missing, the load fails, the file is unsupported, the chip has no entry
 * in CHIP_FAMILY_CONSTANT_COLLECTION, or any exception is thrown. Marked sections are removed
 * after the scan.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 重新讀取全部Section的檔案
    /// </summary>
    class NY2Rule_ReloadSection : AbstractRule<string>
    {
        public NY2Rule_ReloadSection(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            // Sections are only collected during the foreach over Items, and removal is deferred
            // until the loop has finished.
            List<Section> remove_sections = new List<Section>();
            
                
                foreach (var section in Project.VoiceSection.Items)
                {
                    if (System.IO.File.Exists(section.Path.Value))
                    {
                        try
                        {
                            DateTime lastWriteTime = System.IO.File.GetLastWriteTime(section.Path.Value);
                            if (section.LastWriteTime != lastWriteTime)
                            {
                                IRawAudioSource audioSource;

                                // A path already in AUDIO_SOURCE_RECORDS reuses its stored source
                                // rather than reading the changed file again. A fresh read is
                                // cached only when it yields an IRawAudioSource.
                                var record = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(section.Path.Value);
                                if (record.Item2 is not null)
                                {
                                    audioSource = record.Item2.Source;
                                }
                                else
                                {

                                    audioSource = AudioManager.Read(section.Path.Value).AudioSource as IRawAudioSource;

                                    if (audioSource is not null)
                                    {
                                        EncodeFactory.AUDIO_SOURCE_RECORDS.Add(section.Path.Value, audioSource);
                                    }
                                }





                                // The indexer runs only after ContainsKey has succeeded, thanks to
                                // short-circuit evaluation. The chip's GenerateFileConfig result
                                // for this path and source decides support.
                                if (audioSource is not null && EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(Project.Info.Chip.Value) && VoiceEncodeManager.IsFileSupport(EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION[Project.Info.Chip.Value].GenerateFileConfig(section.Path.Value, audioSource)))
                                {

                                    section.ModifySectionData(audioSource);
                                    section.Reload(lastWriteTime, audioSource);
                                    GlobalRule.ClearSectionStatus(section, Project.VoiceSection, Project.Info.Chip.Value);
                                }
                                else
                                {
                                    remove_sections.Add(section);
                                }
                            }
                        }
                        catch
                        {
                            remove_sections.Add(section);
                        }
                    }
                    else
                    {
                        remove_sections.Add(section);
                    }
                }
                // The list is reversed so that removals run from the last collected section back
                // to the first. When Index follows list order, removing index 3 before index 1
                // keeps index 1 pointing at the same section.
                remove_sections.Reverse();

                if (remove_sections.Count > 0)
                {
                    foreach (var item in remove_sections)
                    {
                        Project.RemoveVoiceSection(item.Index);
                    }
                }
            
        }
    }
}
