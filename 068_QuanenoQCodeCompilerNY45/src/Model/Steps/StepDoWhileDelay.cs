/*
 * Supplies the do-while loop test as a StepConditionalDelay on this Thread, with the true branch
 * aimed at the label StepDoWhileBase passes in.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhileDelay : StepDoWhileBase
    {
        public Operand Thread { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalDelay
            {
                Thread = Thread,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
