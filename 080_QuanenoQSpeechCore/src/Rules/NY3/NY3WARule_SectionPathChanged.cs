/*
 * Re-encodes a section after its file path changes, while holding a lock on the section. Any
 * running configure job is cancelled first. An existing file is encoded again with Ignore cleared.
 * A missing file empties the section's data, and ROM size and step output signals are
 * recalculated. EncodeFinally forwards encoder results to the shared NY3 finalize rule.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_SectionPathChanged : AbstractSectionRule<string>,INY3EncodeRule
    {
        public NY3WARule_SectionPathChanged(QSpeechProject project) : base(project)
        {

        }

        public override void Excuse()
        {
            lock (Section)
            {
                // Cancels any configure job already in progress before a new encode of the same
                // section starts.
                Section.Configure?.Cancel();
                if (System.IO.File.Exists(Section.Path.Value))
                {
                    var encodeSectionConfig = new EncodeSectionConfig(Project, Section,
                        NY3WARule.GetQIOType(Project));
                    // Ignore is cleared so the new file is encoded, and its former value is
                    // inverted and passed as the last argument to EncodeVoiceFile.
                    var ignore = encodeSectionConfig.Section.Ignore;
                    encodeSectionConfig.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(encodeSectionConfig, this, !ignore);

                }
                else
                {
                    // Empty samples and data, type UNKNOWN and zero values replace the old file's
                    // data before ROM size and step output signals are recalculated.
                    Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.UNKNOWN, 0, 0);
                    NY3WARule.CalculateRomSize(Project, Section);
                    NY3WARule.ModifyStepOutputSignal(Project, Section);
                }
            }
        }

        public void EncodeFinally(NY3Section section, NY3EncodingResult result, bool isChangePlaySpeed = true,
            QIoType qio = QIoType.QIO_AUTO, AudioEncodeType audioEncodeType = AudioEncodeType.BIT4)
        {
            NY3WARule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed, qio, audioEncodeType);
        }
    }
}
