/*
 * When a section's encoding factor changes, cancels the section's Configure if it has one, then
 * re-encodes the file, passing false as the last EncodeVoiceFile argument. RAW sections are left
 * untouched. If the file is missing, the section's data is emptied and marked IllegalFile with
 * zero sample rate and alignment count, and mute, ROM size and step output signals are then
 * recomputed. After encoding, EncodeFinally forwards the result to NY3ABRule.Encode_Finally_Rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using System.IO;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3ABRule_SectionFactorChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            lock (Section)
            {
                if (Section != null && Section.AudionType != FileType.RAW)
                {
                    Section.Configure?.Cancel();
                    
                    if (File.Exists(Section.Path.Value))
                    {
                        EncodeFactory.EncodeVoiceFile(new EncodeSectionConfig(Project, Section, QIoType.General), this, false);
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
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true, QIoType qio = QIoType.General, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3ABRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
