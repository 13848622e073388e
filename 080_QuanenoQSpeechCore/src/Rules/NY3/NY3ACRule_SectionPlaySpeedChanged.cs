/*
 * When a section's play speed changes, only mute sections react: their sample rate becomes the
 * integer value of the PlaySpeed enum, and voice sections are left unchanged.
 */
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed> {
        public NY3ACRule_SectionPlaySpeedChanged(QSpeechProject project) :
            base(project) {
        }

        // NY3 에서는 무음섹션에서만 관여함
        public override void Excuse() {
            if(Section.SectionType == SectionType.Mute) { // 무음임.
                Section.SampleRate = (int)Value;
            }
        }
    }
}
