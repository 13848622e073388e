/*
 * Reloads a section's audio when its file path changes, then refreshes the section and project
 * options from it. Under the V8L tool, a file with no cached raw source is first tried as an
 * encoded V8lx file, taken from the shared encoded-source cache or read as V8lx4. Otherwise a raw
 * source is taken from the raw cache or read. Sources read here are stored in the EncodeFactory
 * caches, and UpdateOption reapplies the global rules afterwards.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Tools;
using System;
using System.IO;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Represents the <see cref="AbstractSectionRule{T}"/> class of TELTENIX.
    /// </summary>
    internal class TELTENIXRule_SectionPathChanged : AbstractSectionRule<string>
    {
        public TELTENIXRule_SectionPathChanged(VoiceSectionProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // A path to a missing file leaves the section unchanged.
            if (!File.Exists(Value)) return;
            V8lxFile v8lxFile = null;
            // The raw-cache lookup runs for every tool, so a cached raw source skips the V8lx path
            // even under V8L.
            Tuple<ResourceInformation<IRawAudioSource>, ResourceInformation<IRawAudioSource>> sourceResult = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(Value);
            if (this.Project.VoiceSection.ToolId == ToolId.V8L && sourceResult.Item2 == null)
            {
                Tuple<ResourceInformation<IEncodedAudioSource>, ResourceInformation<IEncodedAudioSource>> encodedAudioSourceSource = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(Value);
                if (encodedAudioSourceSource.Item2 != null)
                {
                    v8lxFile = encodedAudioSourceSource.Item2.Source as V8lxFile;
                }
                else
                {
                    v8lxFile = AudioManager.Read(
                        Value,
                        new AudioReadConfigure()
                        {
                            FileType = Quaneno.Core.FileType.V8lx4
                        }).AudioSource as V8lxFile;
                    // Only a successful V8lx read is cached; any other result leaves v8lxFile null
                    // and falls through to the raw path.
                    if (v8lxFile != null)
                    {
                        EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(Value, v8lxFile);
                    }
                }
            }
            if (v8lxFile != null)
            {
                // Encoded data is applied with the sample rate taken from the V8lx file's own
                // FileInfo.
                this.Section.ModifySectionData(v8lxFile, v8lxFile.FileInfo.SamplesPerSecond);
                this.UpdateOption();
            }
            else
            {
                IRawAudioSource ras;
                if (sourceResult.Item2 != null)
                {
                    ras = sourceResult.Item2.Source;
                }
                else
                {
                    ras = AudioManager.Read(
                        Value,
                        new AudioReadConfigure()).AudioSource as IRawAudioSource;
                    if (ras != null)
                    {
                        EncodeFactory.AUDIO_SOURCE_RECORDS.Add(Value, ras);
                    }
                }

                // If neither read yields a source, the section keeps its old data and no rules
                // run.
                if (ras != null)
                {
                    this.Section.ModifySectionData(ras);
                    this.UpdateOption();
                }
            }
        }

        /// <summary>
        /// Reapplies the chip functions and project info, clears the section status, then reruns
        /// the NX1 subband bandwidth and factor rules with the section's Editable flag.
        /// </summary>
        private void UpdateOption()
        {
            GlobalRule.ModifyFunction(this.Section, this.Project.Info.Chip.Value, true);
            GlobalRule.Info_Rule(this.Project.VoiceSection, this.Project.Info.Chip.Value, this.Project.Info);
            GlobalRule.ClearSectionStatus(this.Section, this.Project.VoiceSection, this.Project.Info.Chip.Value);
            GlobalRule.Section_NX1SubbandBandwidthRule(this.Section, this.Section.Editable);
            GlobalRule.Section_NX1FactorRule(this.Section, this.Section.Editable);
        }
    }
}
