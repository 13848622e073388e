/*
 * Turns a label command into a label step named by its first primitive parameter. Reserved words
 * are rejected with a syntax error that quotes the word's QCode text.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class LabelCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // First() throws InvalidOperationException when the parameter holds no primitive
            // expression.
            var firstPrimitive = node.Parameter.Expressions.OfType<PrimitiveExpression>().First();
            var inner = firstPrimitive.InnerToken;
            // A reserved word cannot name a label. The error is attached to that token, and its
            // text becomes the message argument.
            if (inner is ReservedWordToken)
            {
                var step = new StepErrorSyntax(inner);
                step.ErrorId = QCodeErrorId.SyntaxError;
                step.Args = new object[] {(inner as ReservedWordToken).Id.QcText()};
                return step;
            }
            // Any token that is neither a reserved word nor an identifier fails this explicit cast
            // with InvalidCastException.
            var token = (IdentifierToken) inner;
            var stepSysFuncLabel = new StepSystemFunctionLabel();
            stepSysFuncLabel.Label = token.Name;
            return stepSysFuncLabel;
        }
    }
}
