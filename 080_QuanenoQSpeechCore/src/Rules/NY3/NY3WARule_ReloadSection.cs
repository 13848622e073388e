/*
 * Re-encodes voice sections whose source file changed on disk. While holding a lock on the voice
 * section list, each non-virtual section whose file exists and whose last write time differs from
 * the stored one is encoded again. The class is passed to the encoder as its INY3EncodeRule, and
 * EncodeFinally forwards results to the shared NY3 finalize rule.
 */
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_ReloadSection : AbstractRule<string>,INY3EncodeRule
    {
        public NY3WARule_ReloadSection(QSpeechProject project) : base(project)
        {

        }

        public override void Excuse()
        {
            lock (Project.VoiceSection.Items)
            {
                foreach (var section in Project.VoiceSection.Items.Cast<NY3Section>())
                {
                    if (!section.IsVirtualPath)
                    {

                        if (System.IO.File.Exists(section.Path.Value))
                        {
                            var lastWriteTime = File.GetLastWriteTime(section.Path.Value);
                            // Any difference in write time, earlier or later, triggers
                            // re-encoding. A section whose file is missing is skipped and keeps
                            // its old data.
                            if (section.LastWriteTime != lastWriteTime)
                            {

                                var encodeSectionConfig = new EncodeSectionConfig(Project, section,
                                    NY3WARule.GetQIOType(Project));
                                // Ignore is cleared so the section is encoded, and its former
                                // value is inverted and passed as the last argument to
                                // EncodeVoiceFile.
                                var ignore = encodeSectionConfig.Section.Ignore;
                                encodeSectionConfig.Section.Ignore = false;
                                EncodeFactory.EncodeVoiceFile(encodeSectionConfig, this, !ignore);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes every argument unchanged to NY3WARule.Encode_Finally_Rule, together with this
        /// rule's project.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true,
            QIoType qio = QIoType.QIO_AUTO, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3WARule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio, audioEncodeType);
        }
    }
}
