/*
 * Loads the audio behind a section's new path and then reruns the option rules for the section and
 * project. The file is resolved through two caches in EncodeFactory. Under the CMD tool, an
 * uncached path may be read as a VNX encoded file; every other case falls back to a raw audio
 * source. A successful load replaces the section data and then runs UpdateOption, while a missing
 * file or a failed load leaves everything unchanged.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Path[Value:string] → NX1
    /// 改變Section的路徑
    /// </summary>
    class NX1Rule_SectionPathChanged : AbstractSectionRule<string>
    {
        public NX1Rule_SectionPathChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            if (System.IO.File.Exists(Value))
            {
                VnxFile vnx = default;

                // Looks up the raw-source cache first. The code treats a null Item2 as no cached
                // entry.
                var record = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(Value);
                // The path is tried as a VNX file only under the CMD tool and only when it has no
                // cached raw source. The VNX source comes from the encoded-source cache, or else
                // from a read with FileType VNX, which is cached when it succeeds.
                if (Project.VoiceSection.ToolId == Quaneno.Tools.ToolId.CMD && record.Item2 is null)
                {
                    var encodeRecord = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(Value);

                    if (encodeRecord.Item2 is not null)
                    {
                        vnx = encodeRecord.Item2.Source as VnxFile;
                    }
                    else
                    {
                        vnx = AudioManager.Read(Value, new Quaneno.Audio.Core.AudioReadConfigure { FileType = Quaneno.Core.FileType.VNX }).AudioSource as VnxFile;


                        if (vnx is not null)
                        {
                            EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(Value, vnx);
                        }
                    }
                }

                // A VNX result uses its own SamplesPerSecond. Otherwise, including under every
                // non-CMD tool, the file is loaded as a raw audio source, from the cache or from
                // disk.
                if (vnx is not null)
                {
                    Section.ModifySectionData(vnx, vnx.FileInfo.SamplesPerSecond);
                    UpdateOption();
                }
                else
                {
                    IRawAudioSource audioSource;

                    if (record.Item2 is not null)
                    {
                        audioSource = record.Item2.Source;
                    }
                    else
                    {
                        audioSource = AudioManager.Read(Value).AudioSource as IRawAudioSource;

                        if (audioSource is not null)
                        {
                            EncodeFactory.AUDIO_SOURCE_RECORDS.Add(Value, audioSource);
                        }
                    }


                    // If no raw source can be obtained either, the section and its options stay as
                    // they were.
                    if (audioSource is not null)
                    {
                        Section.ModifySectionData(audioSource);
                        UpdateOption();
                    }
                }
            }
        }

        /// <summary>
        /// Re-derives the options after the section data has changed. It calls ModifyFunction for
        /// the current chip, refreshes the project Info, reruns the NX1 subband, factor, bitrate
        /// and bandwidth rules with editability taken from Section.Editable, and clears the section
        /// status last.
        /// </summary>
        void UpdateOption()
        {
            GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);

            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);

            NX1Rule.SubbandBandwidthRule(Section, Section.Editable);
            NX1Rule.SubbandBitRateRule(Section);
            NX1Rule.FactorRule(Section, Section.Editable);
            NX1Rule.BitRateRule(Section);
            NX1Rule.BandwidthRule(Section);

            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
