/*
 * Loads the audio behind a section's new path for NY2, taking it from the raw-source cache or
 * reading the file and caching a successful read. A loaded source replaces the section data, after
 * which the function, Info, status, NX1 subband bandwidth and NX1 factor rules run in turn.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Path[Value:string] → NY2
    /// 改變Section的路徑
    /// </summary>
    class NY2Rule_SectionPathChanged : AbstractSectionRule<string>
    {
        public NY2Rule_SectionPathChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            if (System.IO.File.Exists(Value))
            {
                // The code treats a null Item2 as no cached entry for this path.
                var record = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(Value);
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

                // A missing file or an unreadable source leaves the section unchanged.
                if (audioSource is not null)
                {
                    Section.ModifySectionData(audioSource);
                    GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);
                    GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
                    GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
                    // Both NX1 rules take Section.Editable, so a non-editable section gets them
                    // applied as non-editable.
                    GlobalRule.Section_NX1SubbandBandwidthRule(Section, Section.Editable);
                    GlobalRule.Section_NX1FactorRule(Section, Section.Editable);
                }
            }
        }
    }
}
