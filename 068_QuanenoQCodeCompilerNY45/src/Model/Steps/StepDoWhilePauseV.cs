/*
 * Supplies the do-while loop test as a StepConditionalPauseV on this Channel, with the true branch
 * aimed at the label from StepDoWhileBase.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhilePauseV : StepDoWhileBase
    {
        public Operand Channel { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPauseV
            {
                Channel = this.Channel,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
