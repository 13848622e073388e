/*
 * Fallback handler for commands no creator recognised. It names an unknown step after the first
 * real token of the command, and reports a syntax error if there is no such token.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class UnknownCommandHandler : StepCreateHandler
    {
        protected override IQCodeStep CreateStep(IStep node)
        {
            var commandStep = node as CommandStep;
            // Only command steps are handled here. Any other node returns null.
            if (commandStep == null) return null;
            foreach (var token in commandStep.Children.OfType<IToken>())
            {
                // Trivia is skipped, so the name is the first non-trivia token's original source
                // text.
                if (token is Trivia) continue;
                return new StepUnknown { Name = token.OriginalText, Location = commandStep.Location };
            }
            // This point is reached only when the command's children hold no non-trivia token.
            return new StepErrorSyntax(node);
        }
    }
}
