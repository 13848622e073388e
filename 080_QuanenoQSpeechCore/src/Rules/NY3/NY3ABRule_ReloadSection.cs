/*
 * Re-encodes every voice section whose file's write time on disk differs from the time stored on
 * the section, then recomputes the project ROM total. Virtual paths and missing files are skipped.
 * Encoding results come back through EncodeFinally, which hands them to
 * NY3ABRule.Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_ReloadSection : AbstractRule<string>, INY3EncodeRule
    {
        public NY3ABRule_ReloadSection(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            lock (Project.VoiceSection.Items)
            {
                foreach (NY3Section section in Project.VoiceSection.Items)
                {
                    if (section.IsVirtualPath || !File.Exists(section.Path.Value))
                    {
                        continue;
                    }
                    var lastWriteTime = File.GetLastWriteTime(section.Path.Value);
                    if (section.LastWriteTime != lastWriteTime)
                    {
                        EncodeSectionConfig config = new EncodeSectionConfig(Project, section, QIoType.General);
                        // Ignore is read before it is cleared, so its previous value decides the
                        // last EncodeVoiceFile argument: false when Ignore was set, true
                        // otherwise.
                        bool ignore = config.Section.Ignore;
                        config.Section.Ignore = false;
                        EncodeFactory.EncodeVoiceFile(config, this, ignore == false);
                    }
                }
            }
            // The total is recomputed once, after the lock on the section list is released.
            Project.CaculateTotalRomSize();
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.General, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3ABRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
