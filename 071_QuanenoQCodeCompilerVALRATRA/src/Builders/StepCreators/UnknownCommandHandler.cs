/*
 * Handles commands that have no arguments by making a StepUnknown named after the first non-trivia
 * token, or a syntax-error step when no such token exists.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class UnknownCommandHandler : StepCreateHandler
    {
        protected override IQCodeStep CreateStep(Syntax.IStep node)
        {
            var command = node as CommandStep;
            // Nodes that are not commands return null.
            if (command == null) { return null; }
            // A parameter holding one or more expressions disqualifies the command. A null
            // parameter, or one with zero expressions, passes.
            if (command.Parameter != null)
            {
                if (command.Parameter.Expressions.Count() > 0)
                {
                    return null;
                }
            }
            // Trivia tokens are skipped, and the first other token's OriginalText, exactly as
            // written, becomes the name. If every token is trivia, the node becomes a
            // StepErrorSyntax.
            foreach (var t in command.Children.OfType<IToken>())
            {
                if (!(t is Trivia))
                {
                    return new StepUnknown() { Name = t.OriginalText, Location = command.Location };
                }
            }
            return new StepErrorSyntax(node);
        }
    }
}
