/*
 * Handles a matrix ground change by re-running only the matrix combination rule for the current
 * chip, the mirror of the combination-change handler.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class NY4PlusRule_MatrixGndChanged : AbstractRule<SwitchType>
    {
        public NY4PlusRule_MatrixGndChanged(QSpeechProject project)
            : base(project)
        {
        }
        public override void Excuse()
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4PlusRule.OPTION_MatrixCombinationRule(this.Project.Chip.Value, option);
         
        }
    }
}
