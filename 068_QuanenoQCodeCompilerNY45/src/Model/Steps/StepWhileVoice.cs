/*
 * Supplies the loop test for StepWhileBase as a StepConditionalVoice on this Channel, with the
 * true branch aimed at the label passed in.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhileVoice : StepWhileBase
    {
        public Operand Channel { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalVoice()
            {
                Channel = Channel,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
