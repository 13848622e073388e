/*
 * Supplies the loop test for StepWhileBase as a StepConditionalMelody whose true branch goes to
 * the label passed in.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhileMelody : StepWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalMelody
            {
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
