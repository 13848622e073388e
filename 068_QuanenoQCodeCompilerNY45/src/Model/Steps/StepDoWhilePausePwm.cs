/*
 * Supplies the do-while loop test as a StepConditionalPausePwm whose true branch goes to the label
 * chosen by StepDoWhileBase.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhilePausePwm : StepDoWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPausePwm
            {
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
