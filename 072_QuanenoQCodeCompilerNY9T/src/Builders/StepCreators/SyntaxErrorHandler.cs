/*
 * Maps any step node it is given to a syntax-error step located at that node.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class SyntaxErrorHandler : StepCreateHandler
    {
        protected override IQCodeStep CreateStep(IStep node)
        {
            return new StepErrorSyntax(node);
        }
    }
}
