/*
 * Supplies the do-while loop test as a StepConditionalPwmIO whose true branch goes to the label
 * chosen by StepDoWhileBase.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhilePwmIO : StepDoWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPwmIO
            {
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
