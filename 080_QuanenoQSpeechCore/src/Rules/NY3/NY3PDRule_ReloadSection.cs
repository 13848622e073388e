/*
 * Re-encodes voice sections whose files changed on disk since they were last loaded. Excuse locks
 * the section list, compares each real, existing file's write time with the stored one, and hands
 * mismatches to EncodeFactory. The rule passes itself to the encoder, and its EncodeFinally
 * forwards each result to the shared NY3PD finalizer with the project.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {

        public NY3PDRule_ReloadSection(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            lock (Project.VoiceSection.Items)
            {
                foreach (var section in Project.VoiceSection.Items)
                {
                    // Virtual-path sections and missing files are skipped. A file is re-encoded
                    // whenever its write time differs from the stored one, whether earlier or
                    // later.
                    if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                    {
                        var lastWriteTime = File.GetLastWriteTime(section.Path.Value);
                        if (section.LastWriteTime != lastWriteTime)
                        {
                            var encodeSectionConfig = new EncodeSectionConfig(Project, section, NY3PDRule.GetQIOType(Project));
                            // Ignore is cleared so the section gets encoded. Its prior value,
                            // negated, becomes the third argument, so a previously ignored section
                            // passes false.
                            var ignoreBackup = encodeSectionConfig.Section.Ignore;
                            encodeSectionConfig.Section.Ignore = false;
                            EncodeFactory.EncodeVoiceFile(
                                encodeSectionConfig,
                                this,
                                !ignoreBackup);
                        }
                    }
                }
            }
        }
        public void EncodeFinally(
            NY3Section section,
            NY3EncodingResult result,
            bool isChangePlaySpeed = true,
            QIoType qio = QIoType.MODE_NSQIO,
            AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3PDRule
                .Encode_Finally_Rule
                (
                    Project,
                    section,
                    result,
                    isChangePlaySpeed,
                    qio,
                    AudioEncodeType.BIT4
                );
        }
    }
}
