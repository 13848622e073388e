/*
 * Re-encodes a section after its file path changes, or clears it when the new path has no file. It
 * follows the same lock, cancel and clear steps as the encoding-factor rule. The difference is
 * that Ignore is cleared before encoding, and its earlier value, negated, is passed as the third
 * argument. Encoder results come back through EncodeFinally to the shared NY3PD finalizer.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_SectionPathChanged : AbstractSectionRule<string>, INY3EncodeRule
    {
        public NY3PDRule_SectionPathChanged(QSpeechProject project) : base(project)
        {
        }
        public override void Excuse()
        {

            lock (Section)
            {
                // Any pending Configure work on the section is cancelled before the new file is
                // encoded or the data is cleared.
                Section.Configure?.Cancel();
                if (File.Exists(Section.Path.Value))
                {
                    var encodeSectionConfig = new EncodeSectionConfig(Project, Section, NY3PDRule.GetQIOType(Project));
                    var ignoreBackup = encodeSectionConfig.Section.Ignore;
                    encodeSectionConfig.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(
                        encodeSectionConfig,
                        this,
                        !ignoreBackup);
                }
                else
                {
                    // With no file at the new path, the section keeps only empty data, and its ROM
                    // size and step output signal are recomputed from that.
                    Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.Undefined, 0, 0);
                    NY3PDRule.CalculateRomSize(Project, Section);
                    NY3PDRule.ModifyStepOutputSignal(Project, Section);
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
