/*
 * Builds a label step from the first primitive parameter's token. When that token is a reserved
 * word, it returns a syntax error step with E150 and the reserved word's text as its argument
 * instead.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class LabelCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            var token = node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken;
            // Reserved words are checked before the identifier cast, and such a token yields an
            // error step, never a label.
            if(token is ReservedWordToken)
            {
                var step = new StepErrorSyntax(token);
                step.Args = new object[]{((ReservedWordToken)token).Id.QcText()};
                step.ErrorId = QCodeErrorId.E150_RESERVED_WORD;
                return step;
            }
            // The as cast gives null for any token that is neither a reserved word nor an
            // identifier, and reading Name then throws.
            var identifier = token as IdentifierToken;
            var stepLabel = new StepSystemFunctionLabel()
                              {
                                  Label = identifier.Name,
                              };
            return stepLabel;
        }
    }
}
