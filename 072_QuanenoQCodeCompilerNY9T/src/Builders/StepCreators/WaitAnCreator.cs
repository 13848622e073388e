/*
 * Creates a wait-AN step whose channel is the number argument provided by NumberArgCreator.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class WaitAnCreator : NumberArgCreator
    {
        protected override IQCodeStep Create(CommandStep node, INumberToken num)
        {
            var step = new StepWaitAN();
            // Keeping the location on the operand ties channel errors back to the source number.
            step.Channel = NY9TOperandConverter.Convert(new Operand(num.Value){ Location = num.Location});
            return step;
        }
    }
}
