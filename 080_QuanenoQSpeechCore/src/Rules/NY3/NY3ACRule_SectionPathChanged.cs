/*
 * Handles a section after its path changes, under a lock on the section. Any configure object
 * already on the section is cancelled first. An existing file is then sent to the encoder with
 * this rule as the callback. A missing file instead empties the section's data and recomputes its
 * mute, ROM size and step output signals. EncodeFinally passes each encoding result to the shared
 * finishing rule.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    /// <summary>
    /// Mix Voice Path Changed
    /// </summary>
    internal class NY3ACRule_SectionPathChanged
        : AbstractSectionRule<string>, INY3EncodeRule {
        public NY3ACRule_SectionPathChanged(QSpeechProject project) :
            base(project) {
        }


        /// <summary>
        /// NY3Section Path 변경 후 이벤트 핸들러
        /// </summary>
        public override void Excuse() {
            lock (Section) {
                Section.Configure?.Cancel();

                if (File.Exists(Section.Path.Value)) {
                    var config = new EncodeSectionConfig(Project, Section, QIoType.None);
                    // An Ignore flag set by the run-all rule turns off the play speed change for
                    // this encode, and is cleared so later path changes encode normally.
                    var isChangePlaySpeed = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, !isChangePlaySpeed);
                } else {
                    // The mute, ROM size and output signal updates run after the data is emptied,
                    // so they see a section with no samples and an Unknown file type.
                    Section.ModifySectionData(new short[0], new byte[0], new byte[0], FileType.Unknown);

                    // Mute 수정
                    NY3ACRule.ModifyMute(Project, Section);

                    // ROM Size 계산 
                    NY3ACRule.CalculateRomSize(Project, Section);

                    // StepOutputSignal 수정
                    NY3ACRule.ModifyStepOutputSignal(Project, Section);
                }
            }
        }

        public void EncodeFinally(NY3Section section,
            NY3EncodingResult result,
            bool isChangePlaySpeed = true,
            QIoType qio = QIoType.None,
            AudioEncodeType audioEncodeType = AudioEncodeType.BIT4) {

            NY3ACRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
