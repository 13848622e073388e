/*
 * When a section's file path changes, cancels the section's Configure if present, all under the
 * section's lock. It then re-encodes the new file, or, if the file does not exist, empties the
 * section's data, marks it IllegalFile and recomputes mute, ROM size and step output signals.
 * Encoding results return through EncodeFinally to NY3ABRule.Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_SectionPathChanged : AbstractSectionRule<string>, INY3EncodeRule
    {
        public NY3ABRule_SectionPathChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            lock (Section)
            {
                Section.Configure?.Cancel();

                if (File.Exists(Section.Path.Value))
                {
                    EncodeSectionConfig config = new EncodeSectionConfig(Project, Section, QIoType.General);
                    // Ignore is cleared before encoding. If it was set, as NY3ABRule_RunAllRule
                    // does, the last argument becomes false; otherwise it is true.
                    bool ignore = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, ignore == false);
                }
                else
                {
                    Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.IllegalFile, 0, 0);
                    NY3ABRule.ModifyMute(Project, Section);
                    NY3ABRule.CalculateRomSize(Project, Section);
                    NY3ABRule.ModifyStepOutputSignal(Project, Section);
                }
            }
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.General, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3ABRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
