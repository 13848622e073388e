/*
 * Builds an instrument note-off step that targets a channel. The number and its source location
 * are taken from the token of the first parameter expression.
 */
using System.Linq;

using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class InstNoteOffChannelCreator : Quaneno.QCode.Compiler.Builders.ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(Quaneno.QCode.Syntax.ReservedWordId keyword, Quaneno.QCode.Syntax.Steps.CommandStep node)
        {
            // Expects the first expression to be a primitive that holds a number token. Any later
            // parameters are not read.
            INumberToken channel = (node.Parameter.Expressions.First() as PrimitiveExpression).InnerToken as INumberToken;
            return new StepSystemFunctionInstNoteOff()
            {
                Channel = new Operand(channel.Value) { Location = channel.Location }
            };
        }

        #endregion
    }
}
