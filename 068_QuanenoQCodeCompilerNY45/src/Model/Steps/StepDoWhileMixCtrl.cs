/*
 * Supplies the do-while loop test as a StepConditionalMix using OpType and the label from
 * StepDoWhileBase. Only Value's NumberValue is passed on, not the operand.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhileMixCtrl : StepDoWhileBase
    {
        public ConditionalOpType OpType { get; set; }
        public Operand Value { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalMix
            {
                Value = Value.NumberValue,
                OpType = OpType,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
