/*
 * Creates a PauseD system-function step. Its thread operand comes from the number argument that
 * NumberArgCreator extracted.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators
{
    class PauseDCreator : NumberArgCreator
    {
        protected override IQCodeStep Create(CommandStep node, INumberToken num)
        {
            var step = new StepSystemFunctionPauseD();
            // The token's value and location are wrapped together, then converted into the NY9T
            // operand form.
            step.Thread = NY9TOperandConverter.Convert(new Operand(num.Value){ Location = num.Location});
            return step;
        }
    }
}
