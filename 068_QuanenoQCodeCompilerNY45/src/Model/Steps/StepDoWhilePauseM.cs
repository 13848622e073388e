/*
 * Supplies the do-while loop test as a StepConditionalPauseM whose true branch goes to the label
 * chosen by StepDoWhileBase.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhilePauseM : StepDoWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPauseM
            {
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
