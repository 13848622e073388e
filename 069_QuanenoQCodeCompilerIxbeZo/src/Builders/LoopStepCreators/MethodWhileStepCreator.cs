/*
 * Turns a while loop whose condition is a bare reserved-word command call, or that call under one
 * not operator, into a while step made for that command. CreateStep accepts only those two
 * condition shapes and returns null for anything else. createBareStep compiles the loop body
 * through the path step builder. It then sends the command's reserved word to the parameterless or
 * the one-argument factory, and each factory returns null for words it does not handle. A negated
 * condition yields the same step with IsInvert set instead of a separate wrapping step.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    class MethodWhileStepCreator : WhileStepCreatorBase
    {
        /// <summary>
        /// Compiles each body statement into a step; set once in the constructor and used by
        /// createBareStep.
        /// </summary>
        IPathStepBuilder _stepBuilder;

        public MethodWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }

        /// <summary>
        /// Only one level of not is unwrapped, so a condition written as not not f() fails the
        /// MethodInvokeExpression check on the inner expression and yields null.
        /// </summary>
        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            if (condition is MethodInvokeExpression)
            {
                return createBareStep(steps, condition as MethodInvokeExpression);
            }
            else
            {
                if (!(condition is UnaryOperatorExpression))
                {
                    return null;
                }
                UnaryOperatorExpression expr = condition as UnaryOperatorExpression;
                if (expr.Id != OperatorId.Not)
                {
                    return null;
                }
                if (!(expr.Expression is MethodInvokeExpression))
                {
                    return null;
                }
                var step = createBareStep(steps, expr.Expression as MethodInvokeExpression);
                // createBareStep returns null for an unsupported command, so the inversion flag is
                // set only when a real step came back.
                if (step != null)
                {
                    step.IsInvert = true;
                }
                return step;
            }
        }

        /// <summary>
        /// The body statements are compiled before the command is inspected, so they are built even
        /// when the command turns out to be unsupported and null is returned.
        /// </summary>
        StepWhileBase createBareStep(IEnumerable<IStep> steps, MethodInvokeExpression method)
        {
            var substeps = new StepCollection();
            foreach (var step in steps)
            {
                substeps.Steps.Add(_stepBuilder.BuildStep(step));
            }

            // Only the first child of the command is examined; if it is not a reserved word, no
            // step is made.
            var cmd_token = method.Command.Children.First() as ReservedWordToken;
            if (cmd_token == null)
            {
                return null;
            }
            var parameters = method.Command.Parameter;
            StepWhileBase whileStep = null;
            // A parameter node that exists but has no children takes the same parameterless path
            // as a missing one.
            if (parameters != null && parameters.Children.Any())
            {
                whileStep = createMethodWithParamWhileStep(cmd_token, parameters, substeps);
            }
            else
            {
                whileStep = createMethodWithoutParamWhileStep(cmd_token, substeps);
            }
            return whileStep;
        }
        /// <summary>
        /// Maps a parameterless command to its step type. The plain VOICE and PAUSEV words leave
        /// Channel unset, while their numbered variants carry the channel in the word itself.
        /// </summary>
        StepWhileBase createMethodWithoutParamWhileStep(ReservedWordToken cmd_token, IQCodeStep substep)
        {
            ReservedWordId id = cmd_token.Id;
            if (id == ReservedWordId.VOICE)
            {
                return new StepWhileVoice()
                {
                    Step = substep
                };
            }
            else if (ReservedWordId.VOICE1 <= id && id <= ReservedWordId.VOICE4)
            {
                // The channel is the offset from VOICE1, so VOICE1 gives 0 and, with consecutive
                // ids, VOICE4 gives 3; the number keeps the command token's location.
                return new StepWhileVoice()
                {
                    Channel = new NumberModel((int)id - (int)ReservedWordId.VOICE1, cmd_token.Location),
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PAUSEV)
            {
                return new StepWhilePauseV()
                {
                    Step = substep
                };
            }
            else if (ReservedWordId.PAUSEV1 <= id && id <= ReservedWordId.PAUSEV4)
            {
                // Same offset rule as the VOICE variants: PAUSEV1 gives channel 0.
                return new StepWhilePauseV()
                {
                    Channel = new NumberModel((int)id - (int)ReservedWordId.PAUSEV1, cmd_token.Location),
                    Step = substep
                };
            }
            else if (id == ReservedWordId.MELODY || id == ReservedWordId.MELODY0)
            {
                // MELODY and MELODY0 build the same step with no channel set; PAUSEM and PAUSEM0
                // below are paired the same way.
                return new StepWhileMelody()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PAUSEM || id == ReservedWordId.PAUSEM0)
            {
                return new StepWhilePauseM()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.CHUSED)
            {
                return new StepWhileChUsed()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.DELAY || id == ReservedWordId.TDELAY)
            {
                // DELAY and TDELAY share one step type here, but only DELAY also has a form with
                // an argument.
                return new StepWhileDelay()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.TACTION)
            {
                return new StepWhileAction()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PAUSEA)
            {
                return new StepWhilePauseA()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PWMIO)
            {
                return new StepWhilePwmIO()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PAUSEPWM)
            {
                return new StepWhilePausePwm()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.CHECKSUM)
            {
                return new StepWhileChecksum()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.I2CACK)
            {
                return new StepWhileI2cAck()
                {
                    Step = substep
                };
            }
            else if (id == ReservedWordId.IO_EXISTS_EXP)
            {
                return new StepWhileIoExpExists()
                {
                    Step = substep
                };
            }
            else
            {
                // Any other reserved word has no parameterless while step and yields null.
                return null;
            }
        }
        /// <summary>
        /// Handles commands written with an argument. Only primitive-expression children are
        /// counted, and exactly one must remain, or the result is null. Words that exist only in
        /// the parameterless form, such as MELODY, TDELAY or the numbered VOICE variants, fall
        /// through to the final null.
        /// </summary>
        StepWhileBase createMethodWithParamWhileStep(ReservedWordToken cmd_token, ICommandStepParameter parameters, IQCodeStep substep)
        {
            ReservedWordId id = cmd_token.Id;
            if (id == ReservedWordId.VOICE)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                // For VOICE and PAUSEV the operand's NumberValue is copied into a NumberModel, so
                // the channel is stored as a number. CHUSED, TACTION and PAUSEA below keep the
                // operand itself as Channel.
                var pin = StepCreatorUtil.CreateOperand(params_list.First());
                return new StepWhileVoice()
                {
                    Channel = new NumberModel(pin.NumberValue, pin.Location),
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PAUSEV)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var pin = StepCreatorUtil.CreateOperand(params_list.First());
                return new StepWhilePauseV()
                {
                    Channel = new NumberModel(pin.NumberValue, pin.Location),
                    Step = substep
                };
            }
            else if (id == ReservedWordId.CHUSED)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var ch = StepCreatorUtil.CreateOperand(params_list.First());
                return new StepWhileChUsed()
                {
                    Channel = ch,
                    Step = substep
                };
            }
            else if (id == ReservedWordId.DELAY)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var ch = StepCreatorUtil.CreateOperand(params_list.First());
                // For DELAY the single argument fills Thread rather than a channel.
                return new StepWhileDelay()
                {
                    Thread = ch,
                    Step = substep
                };
            }
            else if (id == ReservedWordId.TACTION)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var ch = StepCreatorUtil.CreateOperand(params_list.First());
                return new StepWhileAction()
                {
                    Channel = ch,
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PAUSEA)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var ch = StepCreatorUtil.CreateOperand(params_list.First());
                return new StepWhilePauseA()
                {
                    Channel = ch,
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PWMIO)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var pin = StepCreatorUtil.CreateOperand(params_list.First());
                // PWMIO and PAUSEPWM take their argument as the Pin operand.
                return new StepWhilePwmIO()
                {
                    Pin = pin,
                    Step = substep
                };
            }
            else if (id == ReservedWordId.PAUSEPWM)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var pin = StepCreatorUtil.CreateOperand(params_list.First());
                return new StepWhilePausePwm()
                {
                    Pin = pin,
                    Step = substep
                };
            }
            else if (id == ReservedWordId.IO_EXISTS_EXP)
            {
                var params_list = parameters.Children.OfType<PrimitiveExpression>();
                if (params_list.Count() != 1)
                {
                    return null;
                }
                var e_id = StepCreatorUtil.CreateOperand(params_list.First());
                // The single argument becomes the ExpId operand of the step.
                return new StepWhileIoExpExists()
                {
                    ExpId = e_id,
                    Step = substep
                };
            }
            // Reached by CHECKSUM, I2CACK, MELODY, PAUSEM and every other word without a branch
            // above.
            return null;
        }
    }
}
