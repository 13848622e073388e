/*
 * Re-encodes an NY2 voice section after its path changes, or empties it when the path names no
 * file. Excuse locks the section, cancels any running encode and, when the new path is not empty,
 * waits for it to stop. It then hands an EncodeVoiceSectionConfig to EncodeFactory with this rule
 * as the IVoiceEncodeRule. EncodeFinally passes the result on to
 * NY2BARule.Voice_Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QTone.Core.Factory;
using System.IO;
using System.Threading;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_VoiceSectionPath_Changed : AbstractSectionRule<string>, IVoiceEncodeRule
    {
        public NY2BARule_VoiceSectionPath_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The encoding factor rule locks the same section object, so the two cannot work on
            // one section at once.
            lock (Section)
            {
                if (Section is NY2VoiceSection section)
                {
                    section.Configure?.Cancel();
                    // The wait depends on the new Value, while the file test below reads
                    // section.Path.Value.
                    if (!string.IsNullOrEmpty(Value))
                    {
                        SpinWait.SpinUntil(() => section.IsEncodeing == false);
                    }

                    if (File.Exists(section.Path.Value))
                    {

                        var result = new EncodeVoiceSectionConfig(Project, section);
                        // Ignore is cleared for the encode, and its previous value, negated,
                        // becomes the third argument. The factor rule passes false instead.
                        var previewIgnore = result.Section.Ignore;
                        result.Section.Ignore = false;
                        EncodeFactory.EncodeVoiceFile(result, this, !previewIgnore);

                    }
                    else
                    {
                        // Without a file, the samples and both byte arrays are emptied, the type
                        // is set to NONE and two zeros are passed. The section is then removed,
                        // and its ROM size recomputed.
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

        /// <summary>
        /// Forwards the encode result unchanged, with the project, to the shared voice finishing
        /// rule.
        /// </summary>
        public void EncodeFinally(NY2VoiceSection section, NY3EncodingResult result, bool isChangePlaySpeed = true)
        {
            NY2BARule.Voice_Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
