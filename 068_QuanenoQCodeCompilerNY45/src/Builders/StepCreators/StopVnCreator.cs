/*
 * Builds a channel stop step whose channel comes from the command keyword through
 * StepCreatorUtil.ConvertToChannel, so the command needs no parameter.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class StopVnCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // With no argument token available, the operand takes the command node's location.
            var step = new StepSystemFunctionStopVn()
                           {
                               Channel = new Operand(StepCreatorUtil.ConvertToChannel(keyword))
                                             {
                                                 Location= node.Location
                                             }
                           };
            return step;
        }
    }
}
