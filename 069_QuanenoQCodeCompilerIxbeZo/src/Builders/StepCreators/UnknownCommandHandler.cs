/*
 * Turns a parameterless command step into a StepUnknown named after its first non-trivia token.
 * When the command holds only trivia, it falls back to StepErrorSyntax.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators
{
    /// <summary>
    /// Handler for unknown step.
    /// </summary>
    class UnknownCommandHandler : StepCreateHandler
    {
        protected override IQCodeStep CreateStep(Quaneno.QCode.Syntax.IStep node)
        {
            var step = node as CommandStep;
            if(null==step)
            {
                return null;
            }

            if(null!=step.Parameter && step.Parameter.Expressions.Count()!=0)
            {
                // パラメータ付で、不明なコマンドのすべてを命令もどきへ丸投げしてしまうのはNG
                return null;
            }

            // Trivia tokens are skipped, so the name is the first other token's OriginalText,
            // exactly as written in the source.
            foreach (var token in step.Children.OfType<Quaneno.QCode.Syntax.IToken>())
            {
                if(!(token is Quaneno.QCode.Syntax.Trivia))
                {
                    return new StepUnknown() { Name = token.OriginalText, Location = step.Location };
                }
            }

            // Reached when every token child is Trivia, or when there are no token children at
            // all.
            return new StepErrorSyntax(node);
        }
    }
}
