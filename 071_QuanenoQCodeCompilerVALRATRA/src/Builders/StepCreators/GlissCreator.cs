/*
 * Builds a gliss step from three parameter expressions: a note, a semitone interval and a
 * duration. The note is kept as the first token's original text. The interval may be a bare number
 * or a number wrapped in a unary operator, which is negated. The duration is read from a time
 * token in milliseconds.
 */
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class GlissCreator : ICommandStepCreator
    {
        #region ICommandStepCreator Members

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            List<IExpression> exps = node.Parameter.Expressions.ToList();
            StepSystemFunctionGliss step = new StepSystemFunctionGliss();

            //Note
            IToken token = ((exps[0] as PrimitiveExpression).InnerToken) as IToken;
            step.Note = token.OriginalText;

            //interval
            IExpression sExp = exps[1];
            // Expression kinds other than primitive or unary leave Semitone null.
            if (sExp is PrimitiveExpression)
            {
                IElement seItem = (sExp as PrimitiveExpression).InnerToken;
                // Floats are truncated toward zero, e.g. 2.7 gives 2.
                if (seItem is NumberToken)
                    step.Semitone = new Operand((seItem as NumberToken).Value);
                else if (seItem is FloatNumberToken)
                    step.Semitone = new Operand((int)(seItem as FloatNumberToken).ValueNumber);
            }
            else if (sExp is UnaryOperatorExpression)
            {
                IElement seItem = ((sExp as UnaryOperatorExpression).Expression as PrimitiveExpression).InnerToken;
                // Negation happens before the int cast, so a float of 2.7 under the operator
                // becomes -2.
                if (seItem is NumberToken)
                    step.Semitone = new Operand(-(seItem as NumberToken).Value);
                else if (seItem is FloatNumberToken)
                    step.Semitone = new Operand((int)-(seItem as FloatNumberToken).ValueNumber);
            }
            // Semitone is null when the token is neither number kind. In that case no location is
            // attached.
            if (step.Semitone != null)
            {
                // The location is taken from the whole interval expression, not from its inner
                // token.
                step.Semitone.Location = (sExp as IElement).Location;
            }

            //time
            PrimitiveExpression ptExp = (exps[2] as PrimitiveExpression);
            ITimeToken time = ptExp.InnerToken as ITimeToken;
            // The time is truncated to whole milliseconds, e.g. 1.9 ms gives 1.
            step.TimeInMs = new Operand((int)time.TimeInMs) { Location = ptExp.Location };


            return step;
        }

        #endregion
    }
}
