/*
 * Builds a PWM-output system-function step from a PwmOut or PwmOutS command by feeding its
 * argument expressions through a chain of states. Each state's TryBuild checks one expression,
 * writes the value into the single step object owned by StepBuilder and sets NextState for the
 * following expression. The order is pin, output value, then either a type number, or a time or
 * LOOP optionally followed by a type number. A rejected expression, or input that stops before an
 * end state, makes the whole command produce null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators
{
    internal class PwmOutCreator : ICommandStepCreator
    {
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
        {
            // Other keywords are not handled and give null; PwmOutS sets the step's sMode flag.
            if (keyword != ReservedWordId.PwmOut && keyword != ReservedWordId.PwmOutS)
            {
                return null;
            }

            var smode = keyword == ReservedWordId.PwmOutS;
            var builder = new StepBuilder(smode);
            return builder.Create(node.Expressions);
        }

        private class StepBuilder
        {
            public StepBuilder(bool sMode)
            {
                this.production = new StepSystemFunctionPwmOut(sMode);
            }

            /// <summary>
            /// One step object per builder. Each state changes it in turn, and it is returned only
            /// if the whole sequence is accepted.
            /// </summary>
            StepSystemFunctionPwmOut production;
            public StepSystemFunctionPwmOut Create(IEnumerable<IExpression> exprs)
            {
                IState current = new PinState();
                foreach (var expr in exprs)
                {
                    // A null state comes only from TypeState after it has taken the last allowed
                    // value, so any further expression rejects the command.
                    if (current == null) return null;

                    // Tells the output and time states whether they may finish here; exprs.Last()
                    // is evaluated again on every iteration.
                    var isLast = (expr == exprs.Last());
                    if (!current.TryBuild(expr, this.production, isLast))
                    {
                        return null;
                    }
                    current = current.NextState;
                }

                // Accepted endings are EndState or the null left by TypeState. "pin, duty" ends in
                // EndState, and "pin, duty, time, type" ends in null after TypeState. "pin" alone
                // stops in OutputState and is rejected, as is an empty list, which stays in
                // PinState.
                if (current != null && current is EndState == false) return null;

                return this.production; 
            }
        }

	    private class PinState : IState
	    {
	        public IState NextState { get; private set; }

	        public bool TryBuild(IExpression expr, StepSystemFunctionPwmOut pwmout, bool isLast)
	        {
                // Pin番号の取得
	            if (expr is PrimitiveExpression)
	            {
	                pwmout.Pin = Utility.ConvertToOperand(expr as PrimitiveExpression);
	            }
                else if (expr is RegTupleExpression)
                {
                    // For a register tuple, only the first primitive element is used as the pin
                    // operand.
                    pwmout.Pin = Utility.ConvertToOperand(
                            (expr as RegTupleExpression).Expressions.OfType<PrimitiveExpression>().First());
                }
                else
                {
                    NextState = null;
                    return false;
                }

	            NextState = new OutputState();
	            return true;
	        }
	    }

        private class OutputState : IState
        {
            public IState NextState { get; private set; }

            public bool TryBuild(IExpression expr, StepSystemFunctionPwmOut pwmout, bool isLast)
            {
                if (expr is PrimitiveExpression)
                {
                    var element = (expr as PrimitiveExpression).InnerToken;
                    // Percent tokens are tested first and set Percent. Other number tokens set
                    // Duty, and any other primitive token is added as a duty operand.
                    if (element is PercentNumberToken)
                        pwmout.Percent = new Operand(((PercentNumberToken)element).Value)
                        {
                            Location = element.Location
                        };
                    else if (element is INumberToken)
                        pwmout.Duty = new Operand(((INumberToken)element).Value) 
                        { 
                            Location = element.Location 
                        };
                    else
                        pwmout.AddDutyOperand(Utility.ConvertToOperand(expr as PrimitiveExpression));
                }
                else if(expr is RegTupleExpression)
                {
                    // Tuple elements are added in reverse of their written order, so a tuple
                    // written as a then b is added as b then a.
                    pwmout.AddDutyOperands((expr as RegTupleExpression).Expressions.OfType<PrimitiveExpression>().Reverse()
                                                .Select(o=>Utility.ConvertToOperand(o)));
                }
                else
                {
                    NextState = null;
                    return false;
                }

                // An output value in the last position finishes the command; otherwise a time,
                // LOOP or type number must follow.
                if (isLast)
                    NextState = new EndState();
                else
                    NextState = new TimeOrTypeState();

                return true;
            }
        }

        // 次の状態を判断するしかできないし、遷移を決めるのはこの状態の仕事
        private class TimeOrTypeState : IState
        {
            public IState NextState { get; private set; }

            public bool TryBuild(IExpression expr, StepSystemFunctionPwmOut pwmout, bool isLast)
            {
                if (!(expr is PrimitiveExpression)) return false;

                var element = (expr as PrimitiveExpression).InnerToken;
                if (element is TimeSToken)
                {
                    // Seconds are scaled to microseconds and cast to int; for example, 2 s gives
                    // 2000000, and any fraction of a microsecond is dropped by the cast.
                    pwmout.TimeInUs = new Operand((int)(((TimeSToken)element).TimeInSeconds * 1000 * 1000))
                    {
                        Location = element.Location
                    };

                    if (isLast)
                        NextState = new EndState();
                    else
                        NextState = new TypeState();
                    
                }
                else if (element is TimeMsToken)
                {
                    // Milliseconds are multiplied by 1000; for example, 5 ms gives 5000
                    // microseconds.
                    pwmout.TimeInUs = new Operand((int)(((TimeMsToken)element).TimeInMs * 1000))
                    {
                        Location = element.Location
                    };

                    if (isLast)
                        NextState = new EndState();
                    else
                        NextState = new TypeState();
                }
                else if (element is TimeUsToken)
                {
                    pwmout.TimeInUs = new Operand((int)(((TimeUsToken)element).TimeInUs))
                    {
                        Location = element.Location
                    };

                    if (isLast)
                        NextState = new EndState();
                    else
                        NextState = new TypeState();
                }
                else if (element is ReservedWordToken && ((ReservedWordToken)element).Id == ReservedWordId.Loop)
                {
                    // LOOP takes the time slot, so a command may give LOOP or a time here, but not
                    // both.
                    pwmout.Loop = true;

                    if (isLast)
                        NextState = new EndState();
                    else
                        NextState = new TypeState();
                }
                else if (element is NumberToken) // あとふたつ状態がある場合よりこちらを優先した方がいい
                {
                    // A bare number in this slot is the type and ends the command; any argument
                    // after it is rejected by EndState.
                    pwmout.TypeOp = StepCreatorUtil.CreateOperand(expr);
                    NextState = new EndState();
                    return true;
                }
                else
                {
                    // NextState is left as it was, but Create stops on the false result.
                    return false;
                }

                return true;
            }
        }

        private class TypeState : IState
        {
            public IState NextState { get; private set; }

            public bool TryBuild(IExpression expr, StepSystemFunctionPwmOut pwmout, bool isLast)
            {
                if (!(expr is PrimitiveExpression))
                {
                    NextState = null;
                    return false;
                }

                if (!((expr as PrimitiveExpression).InnerToken is NumberToken))
                {
                    NextState = null;
                    return false;
                }

                pwmout.TypeOp = StepCreatorUtil.CreateOperand(expr);
                // The type is always the final argument. The null NextState makes Create reject
                // anything after it, and accept the command if this was the last argument.
                NextState = null;
                return true;
            }
        }

        private class EndState : IState
        {
            public IState NextState { get { return null; } }

            public bool TryBuild(IExpression expr, StepSystemFunctionPwmOut pwmout, bool isLast)
            {
                // Reached only when an argument follows a finished command, so it always rejects.
                return false;
            }
        }

        private interface IState
        {
            /// <summary>
            /// Null means no further argument is allowed.
            /// </summary>
            IState NextState { get; }
            bool TryBuild(IExpression expr, StepSystemFunctionPwmOut pwmout, bool isLast);
        }
    }
}
