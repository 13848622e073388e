/*
 * Builds a pause step whose channel comes from the keyword itself and not from any argument.
 */
using Quaneno.QCode.Compiler.Builders;

using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    class PauseVnCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, CommandStep node)
        {
            // The location is that of the whole command node, since no argument token supplies the
            // channel.
            return new StepSystemFunctionPauseVn()
            {
                Channel = new Operand(StepCreatorUtil.ConvertToChannel(keyword)) { Location = node.Location }
            };
        }
    }
}
