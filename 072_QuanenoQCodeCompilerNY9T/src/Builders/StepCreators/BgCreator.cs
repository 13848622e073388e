/*
 * Builds a background system-function step by copying the text of the first two primitive
 * expressions in the command's parameter into BgPath1 and BgPath2.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;
namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators {
    internal class BgCreator : ICommandStepCreator {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            var param = node.Parameter;
            var step = new StepSystemFunctionBackground();
            // OfType drops non-primitive expressions, so indexes 0 and 1 count primitive ones
            // only; a third or later one is ignored, and a missing one leaves its path unset.
            var expressions = param.Expressions.OfType<PrimitiveExpression>().ToList();
            if(expressions.Count >= 1) {
                var expression = expressions[0].InnerToken;
                step.BgPath1 = expression.ToString();
            }
            if(expressions.Count >= 2) {
                var expression = expressions[1].InnerToken;
                step.BgPath2 = expression.ToString();
            }

            return step;
        }
    }
}
