/*
 * Builds a tag-data step from exactly two expressions: the first becomes TagOp and the second
 * becomes TargetOp.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class StepQfidReadTagDataCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var step = new StepSystemFunctionQfidReadTagData();

            var expressions = node.Expressions;

            // The step is created before this check and is discarded when it returns null.
            if (expressions.Count() != 2)
            {
                return null;
            }

            var tagExpression = expressions.First();
            var targetExpression = expressions.Last();


            step.TagOp = StepCreatorUtil.CreateOperand(tagExpression);
            step.TargetOp = StepCreatorUtil.CreateOperand(targetExpression);
            return step;
        }
    }
}
