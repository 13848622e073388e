/*
 * Removes the rule's section from the project by delegating to the shared NY3B RemoveSection rule
 * with the project and the section.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_RemoveSection : AbstractSectionRule<NY3Section> {
        public NY3ACRule_RemoveSection(
            QSpeechProject project) :
            base(project) {
        }

        /// <summary>
        /// Voice Section 리스트에서 Section을 삭제함
        /// </summary>
        public override void Excuse() {
            GlobalRule_NY3B.RemoveSection(Project, Section);           
        }
    }
}
