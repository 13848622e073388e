/*
 * Re-encodes voice sections whose source file has changed on disk. EncodeFinally hands each
 * encoding result to the shared post-encoding rule.
 */
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3BBRule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {
        public NY3BBRule_ReloadSection(QSpeechProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            // The section list is locked for the whole scan. Sections with a virtual path or a
            // missing file are skipped.
            lock (Project.VoiceSection.Items)
                foreach (NY3Section section in Project.VoiceSection.Items)
                {
                    if (section.IsVirtualPath || !File.Exists(section.Path.Value))
                        continue;

                    var time = File.GetLastWriteTime(section.Path.Value);

                    // A section is re-encoded only when the file's last write time differs from
                    // the time stored on the section.
                    if (section.LastWriteTime == time)
                        continue;

                    EncodeSectionConfig config = new EncodeSectionConfig(Project, section);
                    // Ignore is cleared before encoding, and its earlier value is passed inverted
                    // as the third argument to EncodeVoiceFile. For example, a section that had
                    // Ignore true is encoded with false there.
                    var ignore = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, !ignore);
                }
        }

        /// <summary>
        /// The extra parameters are accepted but unused; only the section, the result and
        /// isChangePlaySpeed reach Encode_Finally_Rule.
        /// </summary>
        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.NONE, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3BBRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
