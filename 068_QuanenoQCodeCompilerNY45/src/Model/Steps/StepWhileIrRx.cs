/*
 * Supplies the loop test for StepWhileBase as a StepConditionalRx using OpType and the given
 * label. Only Value's NumberValue is passed on, not the operand itself.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhileIrRx : StepWhileBase
    {
        public ConditionalOpType OpType { get; set; }
        public Operand Value { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalRx
            {
                OpType = OpType,
                Value = Value.NumberValue,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
