/*
 * Holds the command creators for tempo, channel reading, channel control, PWM output and PWM duty,
 * plus one creator that maps a deprecated command to a syntax-error step. Creators that take
 * register arguments collect their operands with RegTupleVisitor and choose the step variant from
 * the operand count. The channel commands read a number literal from the first primitive argument.
 * The PWM creators read their arguments by position and classify each by token type.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Builders.StepCreators {
    
    internal class TempoCreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            // The visitor walks the parameter and gathers its operands. One operand selects the
            // 8-bit register form and two select the register-pair form.
            RegTupleVisitor ops = new RegTupleVisitor();
            node.Parameter.Accept(ops);
            if(ops.Operands.Count == 1) {
                return new StepSystemFunctionTempoRegister8() {Op = ops.Operands[0]};
            } else if(ops.Operands.Count == 2) {
                return new StepSystemFunctionTempoRegisterPair() {Op1 = ops.Operands[0], Op2 = ops.Operands[1]};
            }
            // Any other operand count, including zero or three, returns null.
            return null;
        }
    }

    
    internal class ReadTempoCreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            RegTupleVisitor ops = new RegTupleVisitor();
            node.Parameter.Accept(ops);
            // This follows the same one-or-two operand rule as TempoCreator, but builds the
            // read-tempo steps.
            if(ops.Operands.Count == 1) {
                return new StepSystemFunctionReadTempoRegister8() {Op = ops.Operands[0]};
            } else if(ops.Operands.Count == 2) {
                return new StepSystemFunctionReadTempoRegisterPair() {Op1 = ops.Operands[0], Op2 = ops.Operands[1]};
            }
            return null;
        }
    }

    
    internal class ReadChannelCreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            RegTupleVisitor ops = new RegTupleVisitor();
            node.Parameter.Accept(ops);
            // Only a single operand is accepted, and every other count gives null.
            if(ops.Operands.Count == 1) {
                return new StepSystemFunctionReadChannel() {Op = ops.Operands[0]};
            }
            return null;
        }
    }

    internal class PauseACreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            // The "as" cast gives null for a non-number token, and channelToken.Value then throws.
            INumberToken channelToken = (node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken as INumberToken);
            // The channel number becomes a constant operand that carries the token's source
            // location for diagnostics.
            return new StepPauseA() {Channel = new Operand(channelToken.Value) {Location = ((IElement)channelToken).Location}};
        }
    }

    internal class ResumeACreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            // This is the same pattern as PauseACreator: the first primitive argument's number
            // literal becomes the channel operand of a resume step.
            INumberToken channelToken = (node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken as INumberToken);
            return new StepResumeA() {Channel =new Operand(channelToken.Value) {Location = ((IElement)channelToken).Location}};
        }
    }

    internal class StopACreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            // This builds a stop step from the first primitive argument's number literal, with its
            // location kept.
            INumberToken channelToken = (node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken as INumberToken);
            return new StepStopA() {Channel =new Operand( channelToken.Value){Location = ((IElement)channelToken).Location}};
        }
    }

    internal class WaitAnCreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword, CommandStep node) {
            // The wait step takes its channel from the first primitive argument's number literal,
            // the same way as the other channel commands.
            INumberToken channelToken = (node.Parameter.Expressions.OfType<PrimitiveExpression>().First().InnerToken as INumberToken);
            return new StepWaitAN() { Channel = new Operand(channelToken.Value) { Location = ((IElement)channelToken).Location } };
        }
    }

    internal class DeprecatedCommandStepCreator : ICommandStepCreator {
        /// <summary>
        /// The error id and format arguments are fixed when the creator is constructed, and every
        /// step this creator builds reuses them.
        /// </summary>
        private readonly QCodeErrorId _id;
        private readonly object[] _obj;
        public DeprecatedCommandStepCreator(QCodeErrorId id,params object[] obj) {
            _id = id;
            _obj = obj;
        }
        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            // The keyword is ignored. Every deprecated command becomes a syntax error carrying the
            // stored id and args.
            return new StepErrorSyntax(node) {ErrorId = _id, Args=_obj};
        }
    }
    internal class PwmOutCreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            StepSystemFunctionPwmOut pwm = null;
            // The constructor flag separates Pwmout (false) from Pwmoutm (true). Any other keyword
            // leaves pwm null, and null is returned.
            switch(keyword) {
                case ReservedWordId.Pwmout:
                    pwm = new StepSystemFunctionPwmOut(false);
                    break;
                case ReservedWordId.Pwmoutm:
                    pwm = new StepSystemFunctionPwmOut(true);
                    break;
            }
            if(pwm == null) {
                return null;
            }
            // Arguments are read by position: the pin first, the duty second, and an optional time
            // third.
            var param = node.Expressions.ToList();
            //always start from Reg type
            if(param[0] is PrimitiveExpression) {
                pwm.PinOp = StepCreatorUtil.CreateOperand(param[0] as PrimitiveExpression);
            } else if(param[0] is RegTupleExpression) {
                pwm.PinOp = StepCreatorUtil.CreateOperand((param[0] as RegTupleExpression).Expressions.OfType<PrimitiveExpression>().First());
            }

            if(param[1] is PrimitiveExpression) {
                IElement ops = (param[1] as PrimitiveExpression).InnerToken;
                // A percent literal is tested before a plain number. A plain number sets Duty, and
                // any other primitive, such as a register, is added as a duty operand.
                if(ops is PercentNumberToken) {
                    pwm.Percent = new Operand((ops as PercentNumberToken).Value) { Location = ops.Location };
                } else if(ops is INumberToken) {
                    pwm.Duty = new Operand((ops as INumberToken).Value) { Location = ops.Location };
                } else {
                    pwm.AddDutyOperand(StepCreatorUtil.CreateOperand(param[1] as PrimitiveExpression));
                }
            } else if(param[1] is RegTupleExpression) {
                // Tuple operands are added in reverse order, so (r1, r0) is added as r0 then r1.
                pwm.AddDutyOperands((param[1] as RegTupleExpression).Expressions.OfType<PrimitiveExpression>().Reverse().Select(o=>StepCreatorUtil.CreateOperand(o)));
            }
            if(param.Count > 2) {
                // Time is converted to whole microseconds by truncating cast. For example, 2 s
                // gives 2*1000*1000 = 2000000, and 1.5 ms gives 1500. Infinite sets Loop instead
                // of a time.
                IElement time = ((PrimitiveExpression)param[2]).InnerToken;
                if(time != null) {
                    if(time is TimeSToken) {
                        pwm.TimeInUs = (int)(((TimeSToken)time).TimeInSeconds * 1000 * 1000);
                    } else if(time is TimeMsToken) {
                        pwm.TimeInUs = (int)(((TimeMsToken)time).TimeInMs * 1000);
                    } else if(time is TimeUsToken) {
                        pwm.TimeInUs = (int)(((TimeUsToken)time).TimeInUs);
                    } else if(time is ReservedWordToken && ((ReservedWordToken)time).Id == ReservedWordId.Infinite) {
                        pwm.Loop = true;
                    } else {
                        // A time token of any other kind, or a missing token, rejects the whole
                        // command with null.
                        return null;
                    }
                } else {
                    return null;
                }
            }
            return pwm;
        }
    }

    internal class PwmDutyCreator : ICommandStepCreator {
        public IQCodeStep CreateStep( ReservedWordId keyword,  CommandStep node) {
            // This mirrors the duty handling of PwmOutCreator, but reads the duty from the first
            // argument.
            StepSystemFunctionPwmDuty duty = new StepSystemFunctionPwmDuty();
            var param = node.Expressions.ToList();
            if(param[0] is PrimitiveExpression) {
                IElement ops = (param[0] as PrimitiveExpression).InnerToken;
                if(ops is PercentNumberToken) {
                    duty.Percent = new Operand((ops as PercentNumberToken).Value) { Location = ops.Location };
                } else if(ops is INumberToken) {
                    duty.Duty = new Operand((ops as INumberToken).Value) { Location = ops.Location };
                } else {
                    duty.AddDutyOperand(StepCreatorUtil.CreateOperand(param[0] as PrimitiveExpression));
                }
            } else if(param[0] is RegTupleExpression) {
                // As in PwmOutCreator, register tuple operands are added in reverse order.
                duty.AddDutyOperands((param[0] as RegTupleExpression).Expressions.OfType<PrimitiveExpression>().Reverse().Select(o => StepCreatorUtil.CreateOperand(o)));
            }
            // If the first argument is neither a primitive nor a tuple, the step is returned with
            // no duty set.
            return duty;
        }
    }
}
