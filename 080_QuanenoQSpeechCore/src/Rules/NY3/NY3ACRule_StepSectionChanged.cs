/*
 * When a step's section changes, only the project's total ROM size is recomputed; the step and the
 * new section are not otherwise used.
 */
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_StepSectionChanged : AbstractStepRule<NY3Section> {
        public NY3ACRule_StepSectionChanged(QSpeechProject project) :
            base(project) {
        }

        public override void Excuse() {
            Project.CaculateTotalRomSize();
        }
    }
}
