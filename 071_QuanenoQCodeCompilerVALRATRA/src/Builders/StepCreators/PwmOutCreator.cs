/*
 * Builds an output step from a pin, a duty value and an optional duration or FOREVER. The keyword
 * picks between two variants through the constructor flag. It returns null for an unknown keyword
 * or for a third parameter that is not a time or FOREVER.
 */
using System.Linq;

using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class PwmOutCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            StepSystemFunctionPwmOut step = null;

            // PWM0_OUT passes false and PWM1_OUT passes true. Any other keyword gives no step.
            switch (keyword)
            {
                case ReservedWordId.PWM0_OUT:
                    step = new StepSystemFunctionPwmOut(false);
                    break;

                case ReservedWordId.PWM1_OUT:
                    step = new StepSystemFunctionPwmOut(true);
                    break;
                default:
                    return null;
            }

            var expressions = node
                .Expressions
                .ToList();

            // For a tuple, only its first primitive element becomes the pin. At least two
            // expressions are needed, or the indexing below throws ArgumentOutOfRangeException.
            if(expressions[0] is PrimitiveExpression){
                step.PinOp = Utility.ConvertToOperand(expressions[0] as PrimitiveExpression);
            }else if(expressions[0] is RegTupleExpression){
                step.PinOp = Utility.ConvertToOperand(
                    (expressions[0] as RegTupleExpression).Expressions.OfType<PrimitiveExpression>().First()
                    );
            }

            // The duty parsing matches PwmDutyCreator: percent first, then number, then register,
            // and a tuple's elements go in reverse order.
            if(expressions[1] is PrimitiveExpression){

                var innerToken = (expressions[1] as PrimitiveExpression).InnerToken;

                if (innerToken is PercentNumberToken){

                    step.Percent = new Operand((innerToken as PercentNumberToken).Value)
                    {
                        Location = innerToken.Location
                    };

                }else if(innerToken is INumberToken){

                    step.Duty = new Operand((innerToken as INumberToken).Value)
                    {
                        Location = innerToken.Location
                    };

                }else{

                    step.AddDutyOperand(Utility.ConvertToOperand(expressions[1] as PrimitiveExpression));

                }

            }else if(expressions[1] is RegTupleExpression){
                step.AddDutyOperands(
                    (expressions[1] as RegTupleExpression).Expressions.OfType<PrimitiveExpression>()
                    .Reverse()
                    .Select(o => Utility.ConvertToOperand(o))
                    );
            }

            if (expressions.Count > 2){

                // The direct cast throws InvalidCastException if the third expression is not
                // primitive.
                var innerToken = ((PrimitiveExpression)expressions[2]).InnerToken;

                if(innerToken != null)
                {

                    // Every duration is stored in microseconds. 2 s gives 2,000,000 and 5 ms gives
                    // 5,000. The int cast drops any fractional microseconds, so 1.5 µs becomes 1.
                    if (innerToken is TimeSToken)
                    {
                        step.TimeInUs = new Operand((int)((innerToken as TimeSToken).TimeInSeconds * 1000 * 1000))
                        {
                            Location = innerToken.Location
                        };
                    }
                    else if (innerToken is TimeMsToken)
                    {
                        step.TimeInUs = new Operand((int)((innerToken as TimeMsToken).TimeInMs * 1000))
                        {
                            Location = innerToken.Location
                        };
                    }
                    else if (innerToken is TimeUsToken)
                    {
                        step.TimeInUs = new Operand((int)((innerToken as TimeUsToken).TimeInUs))
                        {
                            Location = innerToken.Location
                        };
                    }
                    else if(innerToken is ReservedWordToken && (innerToken as ReservedWordToken).Id == ReservedWordId.FOREVER)
                    {
                        // FOREVER sets Loop and leaves TimeInUs unset.
                        step.Loop = true;
                    }
                    else{
                        return null;
                    }

                }else{
                    return null;
                }
            }

            return step;
        }
    }
}
