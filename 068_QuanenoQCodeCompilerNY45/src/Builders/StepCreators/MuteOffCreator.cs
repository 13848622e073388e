/*
 * Builds a mute-off step whose channel operand is the integer value of the first primitive
 * parameter.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators
{
    internal class MuteOffCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // First() throws when there is no primitive parameter. The as cast yields null for a
            // non-number token, so number.Value then throws.
            var number = node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken as INumberToken;
            // The operand's Location comes from the number token rather than from the command
            // node.
            var step = new StepSystemFunctionMuteOff()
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
