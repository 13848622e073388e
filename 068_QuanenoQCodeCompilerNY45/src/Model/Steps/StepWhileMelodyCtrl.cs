/*
 * Supplies the loop test for StepWhileBase as a StepConditionalMelodyCtrl, setting its true branch
 * to the label passed in.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhileMelodyCtrl : StepWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            var mctrl = new StepConditionalMelodyCtrl();

            mctrl.TruePath = new NameModel(label, Syntax.Location.NO_LOCATION);
            return mctrl;
        }
    }
}
