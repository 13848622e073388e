/*
 * Supplies the do-while loop test as a StepConditionalMelodyCtrl, setting its true branch to the
 * label chosen by StepDoWhileBase.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhileMelodyCtrl : StepDoWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            StepConditionalMelodyCtrl mc = new StepConditionalMelodyCtrl();

            mc.TruePath = new NameModel(label, Syntax.Location.NO_LOCATION);
            return mc;
        }
    }
}
