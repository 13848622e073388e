/*
 * Builds a drum note-on step from the command's expressions. Instrument operands come from the
 * first, velocity operands from the second, and an optional channel number from the third. Each of
 * the first two may be a single primitive or a register tuple, and a tuple is read in reverse
 * element order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    internal class DrumNoteOnCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {

            // Reads node.Expressions rather than the parameter's expressions. At least two are
            // required, because indices 0 and 1 are read unconditionally.
            List<IExpression> operands = node.Expressions.ToList();
            StepSystemFunctionDrumNoteOn step = new StepSystemFunctionDrumNoteOn
            {
            };

            if (operands[0] is PrimitiveExpression)
            {
                step.InstrumentOperands.Add(Utility.ConvertToOperand(operands[0] as PrimitiveExpression));
            }
            else if (operands[0] is RegTupleExpression)
            {
                // Non-primitive tuple elements are dropped before reversing, e.g. (a, b) becomes
                // b, a.
                step.InstrumentOperands.AddRange((operands[0] as RegTupleExpression).
                    Expressions.
                    OfType<PrimitiveExpression>().
                    Reverse().
                    Select(o => Utility.ConvertToOperand(o)));

            }

            if (operands[1] is PrimitiveExpression)
            {
                step.VelocityOperands.Add(Utility.ConvertToOperand(operands[1] as PrimitiveExpression));
            }
            else if (operands[1] is RegTupleExpression)
            {
                step.VelocityOperands.AddRange((operands[1] as RegTupleExpression).
                    Expressions.
                    OfType<PrimitiveExpression>().
                    Reverse().
                    Select(o => Utility.ConvertToOperand(o)));

            }

            // A NumberToken inside the third primitive expression sets Channel with its location.
            // Any other token leaves Channel unset.
            if (operands.Count >= 3)
            {
                NumberToken channel = (operands[2] as PrimitiveExpression).InnerToken as NumberToken;
                if (channel != null)
                {
                    step.Channel = new Operand(channel.Value) { Location = channel.Location };

                }
            }


            return step;
        }

        #endregion
    }
}
