/*
 * Builds a background step from a command's parameters, using the names of the first two keyword
 * tokens among its primitive expressions as the two background paths.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class BgCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // Non-keyword primitives are dropped before indexing, so positions count keywords
            // only. A third keyword is ignored, and no keywords leave both paths unset.
            var list = node.Parameter.Expressions.OfType<PrimitiveExpression>().Select(x => x.InnerToken).OfType<IKeywordToken>().ToList();
            var step = new StepSystemFunctionBackground();
            if(list.Count >= 1)
            {
                step.BgPath1 = list[0].Name;
            }
            if(list.Count >= 2)
            {
                step.BgPath2 = list[1].Name;
            }
            return step;
        }
    }
}
