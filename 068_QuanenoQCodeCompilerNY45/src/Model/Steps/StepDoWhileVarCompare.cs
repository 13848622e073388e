/*
 * Supplies the do-while loop test as a StepConditional comparing two operands. Lhs becomes Op1 and
 * Rhs becomes Op2, Op gives the comparison type, and the true branch goes to StepDoWhileBase's
 * label.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepDoWhileVarCompare : StepDoWhileBase
    {
        public Operand Lhs { get; set; }
        public Operand Rhs { get; set; }
        public ConditionalOpType Op { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditional
            {
                Op1 = Lhs,
                Op2 = Rhs,
                OpType = Op,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
