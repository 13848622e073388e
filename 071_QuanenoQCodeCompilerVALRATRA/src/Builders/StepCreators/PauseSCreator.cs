/*
 * Builds another pause variant that reads the thread number from the first operand a
 * PrimitiveOperandVisitor collects while walking the parameter.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class PauseSCreator : Quaneno.QCode.Compiler.Builders.ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            // Later operands are ignored, and an empty operand list makes the index throw.
            PrimitiveOperandVisitor visitor = new PrimitiveOperandVisitor();
            node.Parameter.Accept(visitor);

            return new StepSystemFunctionPauseS()
                {
                    Thread = new Operand(visitor.Operands[0].NumberValue) { Location = visitor.Operands[0].Location }
                };
        }

        #endregion
    }
}
