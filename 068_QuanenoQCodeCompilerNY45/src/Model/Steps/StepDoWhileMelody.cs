/*
 * Supplies the do-while loop test as a StepConditionalMelody whose true branch goes to the label
 * chosen by StepDoWhileBase.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhileMelody : StepDoWhileBase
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
