/*
 * Handles commands that have no parameter by emitting an unknown step named after the command's
 * keyword token. It takes part in argument-pattern matching.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class StepUnknownCreator : ICommandStepCreator, IArgPattern
    {
        /// <summary>
        /// No argument formats are advertised, so this pattern describes no accepted syntax.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> AcceptFormats()
        {
            return Enumerable.Empty<string>();
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, Syntax.Steps.CommandStep node)
        {
            var keywordToken = node.Children.OfType<IKeywordToken>().FirstOrDefault();
            // A command with no keyword token produces no step at all.
            if (keywordToken == null) return null;
            return new StepUnknown { Name = keywordToken.Name };
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
        {
            // The creator offers itself only when there is no parameter. Any parameter makes it
            // decline by returning null.
            return parameter == null ? this : null;
        }
    }
}
