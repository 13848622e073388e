/*
 * Re-encodes a section after its encoding factor changes. Any running configure job is cancelled
 * first. If the file exists, it is encoded again; otherwise the section's data is emptied and ROM
 * size and step output signals are recalculated. The class is passed to the encoder as its
 * INY3EncodeRule, and EncodeFinally forwards results to the shared finalize rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3WARule_SectionFactorChanged(QSpeechProject project) : base(project)
        {

        }

        public override void Excuse()
        {
            // A null Section makes the lock statement throw ArgumentNullException.
            lock (Section)
            {
                if (Section != null)
                {
                    Section.Configure?.Cancel();
                    if (System.IO.File.Exists(Section.Path.Value))
                    {
                        // Here the section's Ignore flag is left as it is, and false is passed to
                        // the encoder.
                        EncodeFactory.EncodeVoiceFile(
                            new EncodeSectionConfig(Project, Section, NY3WARule.GetQIOType(Project)), this, false);
                    }
                    else
                    {
                        // A missing file leaves the section with empty samples and data, type
                        // UNKNOWN and zero values, before ROM size and step output signals are
                        // recalculated from it.
                        Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UNKNOWN, 0, 0);
                        NY3WARule.CalculateRomSize(Project, Section);
                        NY3WARule.ModifyStepOutputSignal(Project, Section);
                    }
                }
            }
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true,
            QIoType qio = QIoType.QIO_AUTO, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            // Passes every argument unchanged to NY3WARule.Encode_Finally_Rule, together with this
            // rule's project.
            NY3WARule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio, audioEncodeType);
        }
    }
}
