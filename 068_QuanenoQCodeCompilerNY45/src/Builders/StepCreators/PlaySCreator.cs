/*
 * Builds a play-sentence step named by the first alias token found anywhere under the command's
 * parameter.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class PlaySCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // Descendant searches the whole subtree, so the alias may sit inside nested
            // expressions. First() throws if none exists.
            var alias = node.Parameter.Descendant().OfType<AliasToken>().First();
            var step = new StepSystemFunctionPlayS()
                           {
                               SentenceName = alias.Name
                           };
            return step;
        }
    }
}
