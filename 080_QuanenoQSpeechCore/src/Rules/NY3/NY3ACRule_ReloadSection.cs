/*
 * Re-encodes voice sections whose files changed on disk. Under a lock on the section list, each
 * section with a real, existing path has its file's last-write time compared with the section's
 * LastWriteTime. Each one that differs goes to the encoder with this rule as the callback.
 * EncodeFinally then hands each result to the shared finishing rule.
 */
using System.IO;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_ReloadSection : AbstractRule<string>, INY3EncodeRule {
        public NY3ACRule_ReloadSection(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            lock (Project.VoiceSection.Items) {
                foreach (var section in Project.VoiceSection.Items) {
                    if (section.IsVirtualPath || !File.Exists(section.Path.Value))
                        continue;

                    var time = File.GetLastWriteTime(section.Path.Value);

                    // A matching timestamp means the file has not been written since the section's
                    // recorded time, so it is not re-encoded.
                    if (section.LastWriteTime == time)
                        continue;

                    var config = new EncodeSectionConfig(Project, section, QIoType.None);
                    // Ignore is read before it is cleared. A section flagged Ignore is encoded
                    // without the play speed change, and the cleared flag lets later encodes
                    // change it again.
                    var isChangePlaySpeed = config.Section.Ignore;
                    config.Section.Ignore = false;
                    EncodeFactory.EncodeVoiceFile(config, this, !isChangePlaySpeed);
                }
            }
        }

        /// <summary>
        /// 대표음성파일 Encodnig 이 완료된 후 실행함
        /// </summary>
        /// <param name="section">Encodnig된 Section</param>
        /// <param name="result">Encodnig 결과</param>
        /// <param name="isChangePlaySpeed">Section 인코딩 후 본 Section만 PlaySpeed를 변경(전체 변경은 효율이 떨어짐)</param>
        public void EncodeFinally(NY3Section section,
            NY3EncodingResult result,
            bool isChangePlaySpeed = true,
            QIoType qio = QIoType.None,
            AudioEncodeType audioEncodeType = AudioEncodeType.BIT4) {

            NY3ACRule.Encode_Finally_Rule(Project, section, result, isChangePlaySpeed);
        }
    }
}
