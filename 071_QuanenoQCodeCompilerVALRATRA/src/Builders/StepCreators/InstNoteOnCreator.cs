/*
 * Builds an instrument note-on step from the command's expressions, read in a fixed order:
 * instrument, note, velocity, then an optional channel. Instrument and velocity may each be a
 * primitive or a register tuple, and tuple elements are stored in reverse order. The note is kept
 * as its token's original text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class InstNoteOnCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            StepSystemFunctionInstNoteOn step = new StepSystemFunctionInstNoteOn();
            // At least three expressions are required, because indices 0 to 2 are read
            // unconditionally.
            List<IExpression> operands = node.Expressions.ToList();

            if (operands[0] is PrimitiveExpression)
            {
                step.InstrumentOperands.Add(Utility.ConvertToOperand(operands[0] as PrimitiveExpression));
            }
            else if (operands[0] is RegTupleExpression)
            {
                // Every tuple element is converted, primitive or not, e.g. (r1, r2) is stored as
                // r2, r1.
                step.InstrumentOperands.AddRange((operands[0] as RegTupleExpression).
                    Expressions.Reverse().Select(o => Utility.ConvertToOperand(o)));
            }


            step.Note = (((operands[1] as PrimitiveExpression).InnerToken) as Token).OriginalText;
            

            if (operands[2] is PrimitiveExpression)
            {
                step.VelocityOperands.Add(Utility.ConvertToOperand(operands[2] as PrimitiveExpression));
            }
            else if (operands[2] is RegTupleExpression)
            {
                step.VelocityOperands.AddRange((operands[2] as RegTupleExpression).
                    Expressions.Reverse().Select(o => Utility.ConvertToOperand(o)));
            }

            if (operands.Count >= 4)
            {
                NumberToken channel = (operands[3] as PrimitiveExpression).InnerToken as NumberToken;
                if (channel != null)
                {
                    // Channel is assigned the raw number with no source location attached. It
                    // stays unset when the fourth token is not a NumberToken.
                    step.Channel = channel.Value;
                }
            }

            return step;
        }

        #endregion
    }
}
