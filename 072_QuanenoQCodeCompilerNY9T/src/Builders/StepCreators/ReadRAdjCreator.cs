/*
 * Creates a read-radj step whose operand is the first register found in the command parameter by
 * RegTupleVisitor.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class ReadRAdjCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var visitor = new RegTupleVisitor();
            node.Parameter.Accept(visitor);
            // Only the first operand is used and any others are ignored. The parameter must yield
            // at least one operand, or the indexing fails.
            return new StepSystemFunctionReadRadj { Op = NY9TOperandConverter.Convert(visitor.Operands[0]) };
        }
    }
}
