/*
 * Builds a PlayS step named after the first alias token found anywhere beneath the command
 * parameter.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;


namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class PlaySCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // The search covers all descendants, not just direct children. First() throws
            // InvalidOperationException if no alias token exists.
            var aliasToken = node.Parameter.Descendant().OfType<AliasToken>().First();
            var step = new StepSystemFunctionPlayS();
            step.Name = aliasToken.Name;
            return step;
        }
    }
}
