/*
 * Re-syncs every NY6 section with its file on disk. A section is reloaded when its file exists and
 * the file's last-write time differs from the stored one. The data comes from a v6x file when the
 * console tool finds or reads one. Otherwise it comes from cached or freshly read raw audio that
 * the chip's constants accept. Each source is cached on first read. Sections whose file is missing
 * or unsupported, or whose loading throws, are collected and removed after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Removal waits until the loop ends so that Items is not changed while it is enumerated. The
    /// errors are gathered in Items order, so reversing the list handles later entries first. For
    /// example, errors collected as 1 then 3 are removed as 3 then 1, and removing 3 cannot shift
    /// the section at 1.
    /// </summary>
    internal class NY6Rule_ReloadSection : AbstractRule<string>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_ReloadSection(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 語音段錯誤列表
            List<Section> errSectionCollection = new List<Section>();

            // 遍歷所有扇區
            foreach (Section section in Project.VoiceSection.Items)
            {
                // -----------------
                // 1. 檔案存在且最後修改日期與記錄不同
                // -----------------
                if (File.Exists(section.Path.Value) == true)
                {
                    // Any exception while reading, checking or reloading the file sends the
                    // section to the catch, and the loop goes on with the next section.
                    try
                    {
                        // Compared with the time stored on the section. An unchanged time means
                        // the section is neither reloaded nor removed.
                        var lastWriteTime = File.GetLastWriteTime(section.Path.Value);

                        if (section.LastWriteTime != lastWriteTime)
                        {
                            V6xFile encodedAudioSource = null;

                            // 嘗試取得 v6x 檔案
                            if(Project.VoiceSection.ToolId == ToolId.Quaneno_6000應用程式_QuanenoConsole_)
                            {
                                // Unlike the path-change rule, the encoded cache is searched here
                                // before the raw cache, whatever raw record exists for this path.
                                var encodedAudioSourceRecord = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(section.Path.Value);

                                if (encodedAudioSourceRecord.Item2 != null)
                                    encodedAudioSource = encodedAudioSourceRecord.Item2.Source as V6xFile;
                                else
                                {
                                    // The read is forced to the v6x file type. A result that is
                                    // not a V6xFile is not cached and falls through to the
                                    // raw-audio branch.
                                    var readResult = AudioManager.Read(section.Path.Value, new AudioReadConfigure() { FileType = FileType.V6xFile_RawAudioData_NY6唯一支援之檔案格式_ });

                                    // 若為 v6x 檔案
                                    if (readResult.AudioSource is V6xFile)
                                    {
                                        // 轉型
                                        encodedAudioSource = readResult.AudioSource as V6xFile;

                                        // 存入列表
                                        EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(section.Path.Value, encodedAudioSource);
                                    }
                                }
                            }

                            // 若為 扇區
                            if (encodedAudioSource != null)
                            {
                                section.ModifySectionData(encodedAudioSource, encodedAudioSource.FileInfo.SamplesPerSecond);
                                // Reload receives the new last-write time, so the next reload
                                // compares against it. The v6x file's sample rate is passed to
                                // both calls.
                                section.Reload(lastWriteTime, encodedAudioSource.FileInfo.SamplesPerSecond);
                                UpdateOption(section);
                            }
                            else
                            {
                                // 若為一般音檔 且支援
                                IRawAudioSource audioSource = null;

                                // Reached when no v6x file was found, including every case where
                                // the tool is not the console tool.
                                var audioSourceRecord = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(section.Path.Value);

                                // 嘗試取得 音檔
                                if (audioSourceRecord.Item2 != null)
                                    audioSource = audioSourceRecord.Item2.Source;
                                else
                                {
                                    // The default read configure is used here, not the forced v6x
                                    // type. A non-raw result leaves audioSource null.
                                    var readResult = AudioManager.Read(section.Path.Value, new AudioReadConfigure());

                                    // 若為 一般音檔
                                    if (readResult.AudioSource is IRawAudioSource)
                                    {
                                        // 轉型
                                        audioSource = readResult.AudioSource as IRawAudioSource;

                                        // 存入列表
                                        EncodeFactory.AUDIO_SOURCE_RECORDS.Add(section.Path.Value, audioSource);
                                    }
                                }

                                // 若檔案支援 且 音檔不為空
                                if (audioSource != null && EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(Project.Info.Chip.Value) && VoiceEncodeManager.IsFileSupport(EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION[Project.Info.Chip.Value].GenerateFileConfig(section.Path.Value, audioSource)) == true)
                                {
                                    // 加入語音段
                                    section.ModifySectionData(audioSource);
                                    // Reached only when a raw source exists, the chip has an entry
                                    // in CHIP_FAMILY_CONSTANT_COLLECTION, and the file config it
                                    // generates passes IsFileSupport. Failing any one of these
                                    // puts the section in the error list instead.
                                    section.Reload(lastWriteTime, audioSource);
                                    UpdateOption(section);
                                }
                                else
                                    errSectionCollection.Add(section);  // 若不支援則存到錯誤列表
                            }
                        }
                    }
                    catch
                    {
                        // The exception itself is discarded. The section is removed with the
                        // others after the loop.
                        errSectionCollection.Add(section);
                    }
                }
                else
                {
                    // -----------------
                    // 2. 檔案不存在
                    // -----------------
                    errSectionCollection.Add(section);
                }
            }

            // 反轉，後面的編號才不會被移除
            errSectionCollection.Reverse();

            // 移除錯誤語音段
            if (errSectionCollection.Count > 0)
                foreach (Section section in errSectionCollection)
                    Project.RemoveVoiceSection(section.Index);
        }

        /// <summary>
        /// The same chain as in the path-change rules, except that ModifyFunction and both NX1
        /// rules are called with false instead of true or the section's Editable flag.
        /// </summary>
        private void UpdateOption(Section section)
        {
            // 修改規則
            GlobalRule.ModifyFunction(section, Project.Info.Chip.Value, false);
            // Info_Rule runs once for each reloaded section, so the info ends up matching the last
            // section handled.
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.ClearSectionStatus(section, Project.VoiceSection, Project.Info.Chip.Value);

            // 重新計算 NX1
            GlobalRule.Section_NX1SubbandBandwidthRule(section, false);
            GlobalRule.Section_NX1FactorRule(section, false);
        }
    }

}
