/*
 * Produces placeholder steps for commands the compiler does not recognise, plus syntax-error
 * steps. UnknownCommandHandler names a parameterless command after its first non-trivia token, and
 * falls back to a syntax error when the command has no such token.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators {
    internal class StepUnknownCreator : ICommandStepCreator, IArgPattern {
        
        /// <summary>
        /// This creator matches only when no parameter is given, and returns itself. Any parameter
        /// makes it decline with null.
        /// </summary>
        public ICommandStepCreator GetCreator(ICommandStepParameter parameter) {
            if(parameter == null) {
                return this;
            }
            return null;
        }
        
        /// <summary>
        /// The first keyword token among the node's children supplies the unknown name. Without
        /// one, null is returned.
        /// </summary>
        public IQCodeStep CreateStep( ReservedWordId keyword,  Syntax.Steps.CommandStep node) {
            IKeywordToken unknown = node.Children.OfType<IKeywordToken>().FirstOrDefault();
            if(unknown == null) {
                return null;
            }
            return new StepUnknown(){Name = unknown.Name};
        }

        /// <summary>
        /// It advertises no accepted argument formats.
        /// </summary>
        public IEnumerable<string> AcceptFormats() {
            return Enumerable.Empty<string>();
        }
    }

    /// <summary>
    /// Create SyntaxError step for any step.
    /// </summary>
    internal class SyntaxErrorHandler : StepCreateHandler {
        /// <summary>
        /// Every node, whatever its kind, is wrapped in a StepErrorSyntax.
        /// </summary>
        protected override IQCodeStep CreateStep(IStep node) {
            return new StepErrorSyntax(node);
        }
    }

    internal class UnknownCommandHandler : StepCreateHandler {
        protected override IQCodeStep CreateStep(IStep node) {
            // Non-command steps are not handled here and return null.
            Syntax.Steps.CommandStep commandStep = node as Syntax.Steps.CommandStep;
            if(commandStep == null) {
                return null;
            }
            // A command that carries any parameter expression is declined. A null or empty
            // parameter passes.
            if(commandStep.Parameter != null && commandStep.Parameter.Expressions.Count() != 0) {
                return null;
            }
            //collect keyword or identifiers
            foreach(var trivia in commandStep.Children.OfType<IToken>()) {
                // Whitespace-like Trivia tokens are skipped, and the first real token's original
                // text becomes the unknown command's name.
                if(!(trivia is Syntax.Trivia)) {
                    return new StepUnknown(){Name = trivia.OriginalText, Location = commandStep.Location};
                }
            }
            // A command made only of trivia becomes a syntax error.
            return new StepErrorSyntax(node);
        }
    }
}
