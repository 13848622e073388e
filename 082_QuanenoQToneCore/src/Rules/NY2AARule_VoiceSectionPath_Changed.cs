/*
 * Re-encodes a voice section after its path changes, or clears, removes and re-sizes it when no
 * file exists at the path. Under the section's lock it cancels Configure and waits for IsEncodeing
 * to clear. It then starts EncodeFactory.EncodeVoiceFile with this rule, whose EncodeFinally
 * forwards the result to NY2AARule.Voice_Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Rules;
using System.IO;
using System.Threading;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_VoiceSectionPath_Changed : AbstractSectionRule<string>, IVoiceEncodeRule
    {
        public NY2AARule_VoiceSectionPath_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            lock (Section)
            {
                if (Section is NY2VoiceSection voiceSection)
                {
                    voiceSection.Configure?.Cancel();
                    // The wait depends on the new Value being non-empty, not on the stored path.
                    if (!string.IsNullOrEmpty(Value))
                    {
                        SpinWait.SpinUntil(() =>
                        {
                            return !voiceSection.IsEncodeing;
                        });
                    }

                    if (File.Exists(voiceSection.Path.Value))
                    {
                        var configure = new EncodeVoiceSectionConfig(this.Project, voiceSection);
                        // Ignore is cleared before encoding and its earlier value passed inverted
                        // as the last argument, so a section marked ignored is encoded with that
                        // argument false.
                        var isIgnore = configure.Section.Ignore;
                        configure.Section.Ignore = false;
                        EncodeFactory.EncodeVoiceFile(configure, this, !isIgnore);
                    }
                    else
                    {
                        voiceSection.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UnKnown, 0, 0);
                        GlobalRule.RemoveSection(this.Project, Section);
                        this.Project.CalculateVoiceRomSize(voiceSection);
                    }
                }
            }
        }
        public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
        {
            NY2AARule.Voice_Encode_Finally_Rule(this.Project, section, result, isChangePlaySpeed);
        }
    }
}
