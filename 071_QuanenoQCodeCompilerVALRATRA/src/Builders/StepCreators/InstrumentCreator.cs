/*
 * Builds an instrument step from two parameter expressions, a channel followed by an instrument.
 * The channel accepts a plain number token or a channel token, and either keeps its source
 * location. The instrument may be one primitive or a register tuple whose primitive elements are
 * stored in reverse order.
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
    class InstrumentCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            StepSystemFunctionInstrument step = new StepSystemFunctionInstrument();
            List<IExpression> operands = node.Parameter.Expressions.ToList();

            // Both indices are read unconditionally, so at least two parameter expressions are
            // required.
            IExpression chOperandExp = operands[0];
            IExpression instOperandExp = operands[1];

            // Any other channel form leaves Channel unset, and no error step is produced.
            if (chOperandExp is PrimitiveExpression)
            {
                IElement element = (chOperandExp as PrimitiveExpression).InnerToken;
                if (element is NumberToken)
                {
                    step.Channel = new Operand((element as NumberToken).Value) { Location = element.Location };
                }
                else if (element is ChannelToken)
                {
                    step.Channel = new Operand((element as ChannelToken).Value) { Location = element.Location };
                }
            }

            if (instOperandExp is PrimitiveExpression)
            {
                step.InstrumentOperands.Add(Utility.ConvertToOperand(instOperandExp as PrimitiveExpression));
            }
            else if (instOperandExp is RegTupleExpression)
            {
                RegTupleExpression tuple = (RegTupleExpression)instOperandExp;

                // Non-primitive tuple elements are dropped before reversing, e.g. (a, b, c)
                // becomes c, b, a.
                step.InstrumentOperands.AddRange(tuple.Expressions.OfType<PrimitiveExpression>().Reverse().Select(o => Utility.ConvertToOperand(o)));
            }


            return step;
        }

        #endregion
    }
}
