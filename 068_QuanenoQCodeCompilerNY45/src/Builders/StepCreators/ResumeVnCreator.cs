/*
 * Builds a channel resume step whose channel comes from the command keyword itself, through
 * StepCreatorUtil.ConvertToChannel, rather than from any parameter.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class ResumeVnCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // With no argument token to point at, the operand takes the command node's location.
            var step = new StepSystemFunctionResumeVn()
                           {
                               Channel = new Operand(StepCreatorUtil.ConvertToChannel(keyword))
                                             {
                                                 Location = node.Location
                                             }
                           };
            return step;
        }
    }
}
