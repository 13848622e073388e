/*
 * Step-creation handler that wraps whatever syntax node it receives in a StepErrorSyntax; it never
 * returns null.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class SyntaxErrorHandler : StepCreateHandler
    {
        protected override IQCodeStep CreateStep(Syntax.IStep node)
        {
            return new StepErrorSyntax(node);
        }
    }
}
