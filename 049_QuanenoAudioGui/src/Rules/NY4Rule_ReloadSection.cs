/*
 * Reloads each section whose file changed on disk and drops sections that can no longer be used.
 * Files whose last write time still matches the stored one are skipped. For the Ny3_Analyzer tool
 * a file is first tried as an encoded V4x source; otherwise it must be a raw source that passes
 * the chip family's file support check. Both kinds of source are cached in the factory records.
 * Sections whose file is missing, unsupported, or throws at any step are collected and removed
 * after the loop.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using Quaneno.Audio.Gui.Factory;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal  class NY4Rule_ReloadSection : AbstractRule<string>
    {
        public NY4Rule_ReloadSection(VoiceSectionProject project) : base(project) {}

        public override void Excuse()
        {
            // 2019/3/20 添加不存在的列表
            List<Section> removeFiles = new List<Section>();

            foreach (Section item in Project.VoiceSection.Items)
            {
                if (File.Exists(item.Path.Value))
                {
                    try
                    {
                        // If the stored time equals the current write time, the whole section is
                        // skipped, so an unchanged file is never read again.
                        var dateTime = File.GetLastWriteTime(item.Path.Value);

                        if (item.LastWriteTime != dateTime)
                        {
                            V4xFile v4xSource = null;

                            // 2020/1/2 匯入檔與比較檔 分開行驗證
                            if (Project.VoiceSection.ToolId==Tools.ToolId.Ny3_Analyzer)
                            {
                                // Only the Ny3_Analyzer tool tries the V4x form. For every other
                                // tool v4xSource stays null and the raw branch handles the file.
                                var record = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(item.Path.Value);

                                if (record.Item2 != null)
                                    v4xSource = record.Item2.Source as V4xFile;
                                else
                                {
                                    // The read is forced to V4x. The as cast gives null for
                                    // anything else, and a null result is not cached.
                                    v4xSource = AudioManager.Read(item.Path.Value, new AudioReadConfigure { FileType = FileType.V4x}).AudioSource as V4xFile;

                                    if (v4xSource != null)
                                        EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(item.Path.Value, v4xSource);
                                }
                            }
                            
                            if (v4xSource != null)
                            {
                                // The V4x file's own sample rate is passed to both the section
                                // data and the reload.
                                item.ModifySectionData(v4xSource, v4xSource.FileInfo.SamplesPerSecond);

                                // 2019/6/27 新增測試檔版本資訊
                                item.Reload(dateTime, v4xSource.FileInfo.SamplesPerSecond);

                                // 2019/3/29 解決開檔後無任何功能可操做問題
                                UpdateOption(item);
                            }
                            else
                            {
                                var record = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(item.Path.Value);

                                IRawAudioSource source;

                                if (record.Item2 != null)
                                    source = record.Item2.Source;
                                else
                                {
                                    // This raw read uses default settings, and only a non-null
                                    // source is added to the cache.
                                    source = AudioManager.Read(item.Path.Value, new AudioReadConfigure()).AudioSource as IRawAudioSource;

                                    if (source != null)
                                        EncodeFactory.AUDIO_SOURCE_RECORDS.Add(item.Path.Value, source);
                                }

                                // 2019/9/16 修正ICBody無法時候無法開啟檔案問題
                                if (source != null && EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(Project.Info.Chip.Value) &&  VoiceEncodeManager.IsFileSupport(EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION[Project.Info.Chip.Value].GenerateFileConfig(item.Path.Value, source)))
                                {
                                    // This branch is reached only when a raw source exists, the
                                    // current chip family has an entry in the constant collection,
                                    // and the file config generated from it passes IsFileSupport.
                                    // Any other outcome queues the section for removal.
                                    item.ModifySectionData(source);

                                    // 2019/6/27 新增測試檔版本資訊
                                    item.Reload(dateTime, source);
  
                                    // 2019/3/29 解決開檔後無任何功能可操做問題
                                    UpdateOption(item);
                                }
                                // 2019/3/20 刪除錯誤檔案
                                else 
                                {
                                    removeFiles.Add(item);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // 2019/3/20 刪除錯誤檔案
                        removeFiles.Add(item);
                    }
                }
                // 2019/3/20 刪除錯誤檔案
                else
                {
                    removeFiles.Add(item);
                }
            }

            // 2019/3/20 刪除錯誤檔案
            removeFiles.Reverse();

            // After the reverse, removal runs from the last collected section back to the first.
            // For example, if sections at indexes 1 and 3 fail, index 3 is removed first. If a
            // removal shifts later items, index 1 still points at the right section.
            if (removeFiles.Count > 0)
            {
                foreach (var item in removeFiles)
                {
                    Project.RemoveVoiceSection(item.Index);
                }
            }
        }

        /// <summary>
        /// ModifyFunction gets false here, and both NX1 rules get false as their second argument,
        /// whereas the path-change rule passes true and Section.Editable.
        /// </summary>
        private void UpdateOption(Section section)
        {
            GlobalRule.ModifyFunction(section, Project.Info.Chip.Value, false);

            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);

            GlobalRule.ClearSectionStatus(section, Project.VoiceSection, Project.Info.Chip.Value);

            // 2019/4/9 限制NX1 單筆設定
            GlobalRule.Section_NX1SubbandBandwidthRule(section, false);

            GlobalRule.Section_NX1FactorRule(section, false);
        }
    }
}
