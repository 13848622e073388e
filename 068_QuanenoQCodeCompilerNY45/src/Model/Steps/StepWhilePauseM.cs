/*
 * Supplies the loop test for StepWhileBase as a StepConditionalPauseM whose true branch goes to
 * the label passed in.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhilePauseM : StepWhileBase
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
