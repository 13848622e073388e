/*
 * Supplies the loop test for StepWhileBase as a StepConditionalChecksum whose true branch goes to
 * the label passed in.
 */
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhileChecksum : StepWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalChecksum
            {
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
