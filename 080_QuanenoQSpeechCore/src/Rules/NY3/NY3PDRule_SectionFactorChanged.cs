/*
 * Re-encodes a section after its encoding factor changes, or clears it when its file is gone.
 * Excuse holds the section's lock and cancels any pending Configure work. It then either starts an
 * encode with the project's current QIO type, or empties the section data and recomputes its ROM
 * size and step output signal. EncodeFinally forwards encoder results to the shared NY3PD
 * finalizer.
 */
using System.IO;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>, INY3EncodeRule
    {
        public NY3PDRule_SectionFactorChanged(QSpeechProject project) : base(project)
        {
        }
        public override void Excuse()
        {

            lock (Section)
            {
                if (Section != null)
                {
                    Section.Configure?.Cancel();
                    if (File.Exists(Section.Path.Value))
                    {
                        // isChangePlaySpeed is always passed as true here, whatever the section's
                        // Ignore flag.
                        EncodeFactory
                            .EncodeVoiceFile
                            (
                                new EncodeSectionConfig(
                                        Project,
                                        Section,
                                        NY3PDRule.GetQIOType(Project)),
                                this,
                                isChangePlaySpeed: true
                            );
                    }
                    else
                    {
                        // A missing file leaves an empty section: empty sample and byte arrays,
                        // FileType.Undefined and two zero values. ROM size and the step output
                        // signal are then recomputed, so the totals drop the old data.
                        Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.Undefined, 0, 0);
                        NY3PDRule.CalculateRomSize(Project, Section);
                        NY3PDRule.ModifyStepOutputSignal(Project, Section);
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
            NY3PDRule.Encode_Finally_Rule(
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
