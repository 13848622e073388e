/*
 * Returns a wait step with no properties set, using neither the keyword nor the command node.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class WaitVnCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            return new StepSystemFunctionWaitVN();
        }
    }
}
