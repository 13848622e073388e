/*
 * Supplies the do-while loop test as a StepConditionalRx using OpType and the label from
 * StepDoWhileBase. Only Value's NumberValue is passed on, not the operand itself.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhileIrRx : StepDoWhileBase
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
