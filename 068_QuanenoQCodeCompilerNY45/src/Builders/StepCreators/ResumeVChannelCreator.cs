/*
 * Builds a channel resume step whose channel is the integer value of the first primitive
 * parameter. This differs from the keyword-derived channel used by ResumeVnCreator.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class ResumeVChannelCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // First() throws when no primitive parameter exists. A non-number token makes number
            // null, and reading Value then throws.
            var number = node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken as INumberToken;
            // The channel operand's Location is taken from the number token.
            var step = new StepSystemFunctionResumeVn()
                           {
                               Channel = new Operand(number.Value)
                                             {
                                                 Location = number.Location
                                             }
                           };
            return step;
        }
    }
}
