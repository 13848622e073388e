/*
 * Supplies the loop test for StepWhileBase as a StepConditionalScRx with OpType and the whole Op
 * operand, not just its number, and the true branch aimed at the given label.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhileScRx : StepWhileBase
    {
        public ConditionalOpType OpType { get; set; }
        public Operand Op { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalScRx
            {
                OpType = OpType,
                Op = Op,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
