/*
 * Loads audio into a section for NY6 when its path changes to an existing file. The raw-audio
 * cache is searched first. The encoded branch runs only for the console tool and only when no raw
 * record exists; it uses a cached v6x file or reads one with the v6x type forced and caches it.
 * The section then takes data from the v6x file, from the cached raw record, or from a freshly
 * read raw source that is added to the cache. UpdateOption then reruns the dependent rules. If no
 * source is found, nothing changes.
 */
using System.IO;

using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 路徑規則 for NY6
    /// </summary>
    internal class NY6Rule_SectionPathChanged : AbstractSectionRule<string>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_SectionPathChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 若檔案存在
            if (File.Exists(Value) == true)
            {
                // 加入語音段
                V6xFile encodedAudioSource = null;

                // Searched before the encoded cache, so a path already known as raw audio never
                // reaches the v6x branch.
                var audioSourceRecord = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(Value);

                // 嘗試取得 v6x 檔案
                if (Project.VoiceSection.ToolId == ToolId.Quaneno_6000應用程式_QuanenoConsole_ && audioSourceRecord.Item2 == null)
                {
                    // The encoded cache is consulted only when the raw cache missed and the tool
                    // is the console tool.
                    var encodedAudioSourceRecord = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(Value);

                    if (encodedAudioSourceRecord.Item2 != null)
                        encodedAudioSource = encodedAudioSourceRecord.Item2.Source as V6xFile;
                    else
                    {

                        // Only a V6xFile result is kept and cached. Any other result is dropped,
                        // and the raw branch below reads the file again with the default
                        // configure.
                        var readResult = AudioManager.Read(Value, new AudioReadConfigure() { FileType = FileType.V6xFile_RawAudioData_NY6唯一支援之檔案格式_ });

                        // 若為 v6x 檔案
                        if (readResult.AudioSource is V6xFile)
                        {
                            // 轉型
                            encodedAudioSource = readResult.AudioSource as V6xFile;

                            // 存入列表
                            EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(Value, encodedAudioSource);
                        }
                    }
                }

                // 若為 扇區
                if (encodedAudioSource != null)
                {
                    // The v6x file is passed with its own sample rate. The raw-audio calls below
                    // pass only the source.
                    Section.ModifySectionData(encodedAudioSource, encodedAudioSource.FileInfo.SamplesPerSecond);
                    UpdateOption();
                }
                else
                    // 若已有資源
                    if (audioSourceRecord.Item2 != null)
                    {
                        // 直接加入
                        Section.ModifySectionData(audioSourceRecord.Item2.Source);
                        // Reuses the cached raw source without reading the file again.
                        UpdateOption();
                    }
                    else
                    {
                        // 取得檔案
                        var readResult = AudioManager.Read(Value, new AudioReadConfigure());

                        // 檔案為 IRawAudioSource
                        if (readResult.AudioSource is IRawAudioSource)
                        {
                            // 將檔案加入 來源列表
                            EncodeFactory.AUDIO_SOURCE_RECORDS.Add(Value, readResult.AudioSource as IRawAudioSource);
                            // 加入
                            Section.ModifySectionData(readResult.AudioSource as IRawAudioSource);
                            // Reached only when the fresh read gave an IRawAudioSource, which is
                            // cached before the section is changed.
                            UpdateOption();
                        }
                    }
            }
        }

        /// <summary>
        /// Shared by all three loading branches. ModifyFunction gets true, and the NX1 rules get
        /// the section's Editable flag.
        /// </summary>
        private void UpdateOption()
        {
            // 修改規則
            GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);
            // Info_Rule runs between ModifyFunction and the status clear, so it sees the section's
            // new function settings.
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // NX1
            GlobalRule.Section_NX1SubbandBandwidthRule(Section, Section.Editable);
            // The NX1 rules run last, after the section's status has been cleared.
            GlobalRule.Section_NX1FactorRule(Section, Section.Editable);
        }
    }
}
