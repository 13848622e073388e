/*
 * Builds a delay-register step from the register operands gathered while walking the parameter.
 * They are placed in walk order into Op1, Op2 and Op3.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class DelayRCreator : ICommandStepCreator
    {
        

        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {


            RegTupleVisitor visitor = new RegTupleVisitor();
            node.Parameter.Accept(visitor);

            StepSystemFunctionDelayRegister step = new StepSystemFunctionDelayRegister();

            // Fewer than three operands leave the remaining slots unset. Four or more discard the
            // filled step and return null.
            if(visitor.Operands.Count >= 1)
                step.Op1 = visitor.Operands[0];
            if (visitor.Operands.Count >= 2)
                step.Op2 = visitor.Operands[1];
            if (visitor.Operands.Count >= 3)
                step.Op3 = visitor.Operands[2];

            if (visitor.Operands.Count >= 4)
                return null;

            return step;
        }

        #endregion
    }
}
