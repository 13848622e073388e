
/*
 * When a section's mute changes, resets the section's play speed to the project option's (only for
 * an NY3Option). It then recomputes the section's maximum mute length from the chip's limit and
 * the section's EncodeData_EV.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_SectionMuteChanged : AbstractSectionRule<int> {
        public NY3ACRule_SectionMuteChanged(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            var option = Project.Option as NY3Option;

            if (option != null) {
                Section.PlaySpeed.Value = option.PlaySpeed.Value;
            }

            Section.MaxMuteLength = NY3ACRule.GetMaxMuteLength(Project.Chip.MaxMuteLength, Section.EncodeData_EV);
        }
    }
}
