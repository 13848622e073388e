/*
 * Loads audio into a section for NY5-type chips when its path changes to an existing file. The
 * raw-audio cache is searched first. The encoded v5px branch runs only for the console tool and
 * only when no raw record exists; it takes the cached v5px file or reads one and caches it. The
 * section then gets data from the v5px file, from the cached raw record, or from a freshly read
 * raw source that is added to the cache. UpdateOption then reruns the dependent rules. A missing
 * file, or a read that yields neither kind of source, leaves the section unchanged.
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
    /// 路徑規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_SectionPathChanged : AbstractSectionRule<string>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_SectionPathChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 若檔案存在
            if (File.Exists(Value) == true)
            {
                // Stays null unless the console branch finds or reads a v5px file. Null sends
                // control to the raw-audio branches below.
                V5pxFile encodedAudioSource = null;

                // Searched before the encoded cache, so a path already cached as raw audio skips
                // the v5px branch entirely.
                var audioSourceRecord = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(Value);

                // 嘗試取得 v5px 檔案
                if (Project.VoiceSection.ToolId == ToolId.Quaneno_6000應用程式_QuanenoConsole_ && audioSourceRecord.Item2 == null)
                {
                    var encodedAudioSourceRecord = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(Value);

                    if (encodedAudioSourceRecord.Item2 != null)
                        encodedAudioSource = encodedAudioSourceRecord.Item2.Source as V5pxFile;
                    else
                    {
                        // Read with a default configure. The result is cached as encoded only if
                        // it is a V5pxFile; otherwise it is dropped here and the file is read
                        // again below as raw audio.
                        var readResult = AudioManager.Read(Value, new AudioReadConfigure());

                        // 若為 v5px 檔案
                        if (readResult.AudioSource is V5pxFile)
                        {
                            // 轉型
                            encodedAudioSource = readResult.AudioSource as V5pxFile;

                            // 存入列表
                            EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(Value, encodedAudioSource);
                        }
                    }
                }

                // 若為 扇區
                if (encodedAudioSource != null)
                {
                    // The v5px file's own sample rate is passed with it, unlike the raw-audio
                    // calls below.
                    Section.ModifySectionData(encodedAudioSource, encodedAudioSource.FileInfo.SamplesPerSecond);
                    UpdateOption();
                }
                else
                    // 若已有資源
                    if (audioSourceRecord.Item2 != null)
                    {
                        // 直接加入
                        Section.ModifySectionData(audioSourceRecord.Item2.Source);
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
                            // UpdateOption runs only when the read gave an IRawAudioSource, so an
                            // unreadable file changes no options.
                            UpdateOption();
                        }
                    }
            }
        }

        /// <summary>
        /// Called after each successful data change on the section. ModifyFunction gets true, and
        /// both NX1 rules get the section's Editable flag.
        /// </summary>
        private void UpdateOption()
        {
            // 修改規則
            GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // NX1
            GlobalRule.Section_NX1SubbandBandwidthRule(Section, Section.Editable);
            // Runs after Info_Rule and ClearSectionStatus.
            GlobalRule.Section_NX1FactorRule(Section, Section.Editable);
        }
    }

}
