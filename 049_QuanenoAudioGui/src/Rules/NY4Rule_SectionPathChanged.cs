/*
 * Loads the new file for a section whose path changed and rebuilds its options. Under the
 * Ny3_Analyzer tool, a path with no raw cache entry is first tried as an encoded V4x file, taken
 * from the encoded cache or from disk. If that is skipped or fails, the raw source comes from the
 * raw cache or is read and cached. Whichever source is used replaces the section data, and
 * UpdateOption then recomputes the dependent settings. When no usable source is found, the section
 * is left unchanged.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using System.IO;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_SectionPathChanged : AbstractSectionRule<string>
    {
        public NY4Rule_SectionPathChanged(VoiceSectionProject project) : base(project) {}
         
        public override void Excuse()
        {
            if (File.Exists(this.Value))
            {
                // 2020/1/2 匯入檔與比較檔 分開行驗證

                V4xFile v4xSource = null;

                var record = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(this.Value);

                // The V4x attempt is skipped when the raw cache already holds this path, so a file
                // once read as raw is taken as raw again.
                if (Project.VoiceSection.ToolId==Tools.ToolId.Ny3_Analyzer && record.Item2 ==null )
                {
                    var record_encode = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(this.Value);

                    if (record_encode.Item2 != null)
                        v4xSource = record_encode.Item2.Source as V4xFile;
                    else
                    {
                        v4xSource = AudioManager.Read(this.Value, new AudioReadConfigure {FileType= FileType.V4x}).AudioSource as V4xFile;
                    
                        if (v4xSource != null)
                            EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(this.Value, v4xSource);
                    }
                }

                if (v4xSource != null)
                {
                    // The V4x file's own sample rate is passed in along with the source.
                    Section.ModifySectionData(v4xSource, v4xSource.FileInfo.SamplesPerSecond);

                    UpdateOption();
                }
                else
                {
                    IRawAudioSource source;

                    if (record.Item2 != null)
                        source = record.Item2.Source;
                    else
                    {
                        source = AudioManager.Read(this.Value, new AudioReadConfigure()).AudioSource as IRawAudioSource;

                        if (source != null)
                            EncodeFactory.AUDIO_SOURCE_RECORDS.Add(this.Value, source);
                    }

                    if (source != null)
                    {
                        Section.ModifySectionData(source);

                        UpdateOption();
                    }
                }
            }
        }

        /// <summary>
        /// ModifyFunction gets true here, Info_Rule and ClearSectionStatus follow, and both NX1
        /// rules receive the section's Editable flag.
        /// </summary>
        private void UpdateOption()
        {
            GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);

            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);

            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // 2019/4/9 限制NX1 單筆設定
            GlobalRule.Section_NX1SubbandBandwidthRule(Section, Section.Editable);

            GlobalRule.Section_NX1FactorRule(Section, Section.Editable);
        }
    }
}
