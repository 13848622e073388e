/*
 * Re-encodes a voice section when its encoding factor changes, or clears and removes the section
 * when its source file is gone. Excuse holds the section's lock, cancels any running encode
 * through Configure and waits for IsEncodeing to clear. It then either passes a fresh
 * EncodeVoiceSectionConfig and this rule to EncodeFactory.EncodeVoiceFile, or empties the
 * section's data, removes it and recomputes its ROM size. EncodeFinally hands an encode result on
 * to NY2AARule.Voice_Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QTone.Core.Factory;
using System.IO;
using System.Threading;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2AARule_Factor_Changed : AbstractSectionRule<VoiceEncodingFactor>, IVoiceEncodeRule
    {
        public NY2AARule_Factor_Changed(QToneProject project) : base(project)
        {

        }
        public override void Excuse()
        {
            lock (Section)
            {
                if (Section is NY2VoiceSection voiceSection)
                {
                    voiceSection.Configure?.Cancel();
                    if (!string.IsNullOrEmpty(voiceSection.Path.Value))
                    {
                        // The wait is skipped when the stored path is empty.
                        SpinWait.SpinUntil(() =>
                        {
                            return !voiceSection.IsEncodeing;
                        });
                    }

                    if (File.Exists(voiceSection.Path.Value))
                    {
                        EncodeFactory.EncodeVoiceFile(new EncodeVoiceSectionConfig(this.Project, voiceSection), this, false);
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
