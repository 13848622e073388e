/*
 * Loads audio for a section whose path changed and rebuilds the section's settings from it. A
 * source already in the shared record cache is reused; otherwise the file is read from disk and
 * cached. Once a source exists, the section data is replaced first, and then the function options,
 * project info, section status and the NX1 bandwidth and factor rules are recomputed in that
 * order.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using System.IO;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY3Rule_SectionPathChanged : AbstractSectionRule<string>
    {

        public NY3Rule_SectionPathChanged(VoiceSectionProject project) : base(project){}
        
        public override void Excuse()
        {
            if (File.Exists(this.Value))
            {
                // A cache hit reuses a source read earlier, so the same file is not decoded a
                // second time.
                var record = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(this.Value);

                IRawAudioSource source;

                if (record != null && record.Item2 != null)
                    source = record.Item2.Source;
                else
                {
                    // This read uses default settings. The as cast leaves source null when the
                    // result is not a raw source, and in that case nothing below runs.
                    source = AudioManager.Read(this.Value,new AudioReadConfigure()).AudioSource as IRawAudioSource;

                    if (source != null)
                        EncodeFactory.AUDIO_SOURCE_RECORDS.Add(this.Value, source);
                }

                if(source!=null)
                {
                    Section.ModifySectionData(source);

                    GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);

                    GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);

                    GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

                    GlobalRule.Section_NX1SubbandBandwidthRule(Section, Section.Editable);

                    GlobalRule.Section_NX1FactorRule(Section, Section.Editable);
                    EncodeFactory.AUDIO_SOURCE_RECORDS.Add(this.Value,source);
                }
            }
        }
    }
}
