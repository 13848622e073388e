using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepWhileVarCompare : StepWhileBase
    {
        public NY9TOperand Lhs { get; set; }
        public NY9TOperand Rhs { get; set; }
        public ConditionalOpType Op { get; set; }

        protected override StepConditionalBase createConditionStep(string label)
        {
            // Lhs maps to Op1, Rhs to Op2 and Op to OpType, so keep this order to keep the
            // comparison's operand sides.
            return new StepConditional()
            {
                Op1 = Lhs,
                Op2 = Rhs,
                OpType = Op,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION) // go to loop-top if true
            };
        }
    }
}
