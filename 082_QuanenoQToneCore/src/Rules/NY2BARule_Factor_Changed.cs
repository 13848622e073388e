/*
 * Re-encodes an NY2 voice section after its encoding factor changes, or empties it when its file
 * is gone. Excuse cancels any running encode, waits for it to stop, then hands an
 * EncodeVoiceSectionConfig to EncodeFactory with this rule as the IVoiceEncodeRule. Its
 * EncodeFinally passes the result on to NY2BARule.Voice_Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QTone.Core.Factory;
using System.IO;
using System.Threading;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_Factor_Changed : AbstractSectionRule<VoiceEncodingFactor>, IVoiceEncodeRule
    {
        public NY2BARule_Factor_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The voice path change rule locks the same section object, so the two cannot work on
            // one section at once.
            lock (Section)
            {
                if (Section is NY2VoiceSection section)
                {
                    section.Configure?.Cancel();
                    if (!string.IsNullOrEmpty(section.Path.Value))
                    {
                        // The wait is skipped when no path is set. With no timeout given, it
                        // blocks until IsEncodeing turns false.
                        SpinWait.SpinUntil(() => section.IsEncodeing == false);
                    }
                    if (File.Exists(section.Path.Value))
                    {
                        var config = new EncodeVoiceSectionConfig(Project, section);
                        // The third argument here is always false, and Ignore is left as it is;
                        // the path change rules pass the negated Ignore flag instead.
                        Quaneno.QTone.Core.Factory.EncodeFactory.EncodeVoiceFile(config, this, false);

                    }
                    else
                    {
                        // Without a file, the data is emptied and the type set to NONE. The
                        // section is then removed, and its ROM size is recomputed.
                        section.ModifySectionData(
                           new short[] { },
                           new byte[] { },
                           new byte[] { },
                           FileType.NONE,
                           0, 0);
                        GlobalRule.RemoveSection(Project, Section);
                        Project.CalculateVoiceRomSize(section);
                    }
                }
            }
        }

        public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
        {
            NY2BARule.Voice_Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
