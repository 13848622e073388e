/*
 * Converts a do-while loop whose condition is a command invocation, optionally negated with Not,
 * into a do-while step of the NY45 step model. CreateStep unwraps the negation, builds every body
 * step through the injected path step builder into one StepCollection, and then picks the step
 * class from the command's leading reserved word. Commands with no arguments go to the
 * parameterless switch, which also decodes numbered names such as V2. Commands with arguments go
 * to the parameter switch, which needs exactly one primitive argument. Any unrecognised shape
 * returns null, and a negation is recorded afterwards as IsInvert on the built step.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators
{
    class MethodInvokeDoWhileStepCreator : DoWhileStepCreatorBase
    {
        /// <summary>
        /// Converts each body step; the constructor sets it once and every CreateStep call shares
        /// it.
        /// </summary>
        private IPathStepBuilder _stepBuilder;
        public MethodInvokeDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }
        /// <summary>
        /// Returns null when the condition is neither a method invocation nor Not applied to one.
        /// </summary>
        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            //  if(V1)~for|....
            bool invert_flag = false;
            // Holds the direct cast first and is replaced when the condition is a unary operator,
            // so mie stays null for any other expression type.
            MethodInvokeExpression mie = condition as MethodInvokeExpression;
            if(condition is UnaryOperatorExpression)
            {
                UnaryOperatorExpression ue = condition as UnaryOperatorExpression;
                // Any unary operator other than Not rejects the whole loop.
                if(ue.Id != OperatorId.Not)
                {
                    return null;
                }
                // The flag is kept until the end because the step object it applies to does not
                // exist yet.
                invert_flag = true;
                mie = ue.Expression as MethodInvokeExpression;
            }
            if(mie == null)
            {
                return null;
            }
            // The body is built before the command is examined, so body steps are converted even
            // when the method later returns null.
            StepCollection bodyStep = new StepCollection();
            foreach(IStep step in steps)
            {
                bodyStep.Steps.Add(_stepBuilder.BuildStep(step));
            }
            // The command's first child must be a reserved word; a different token kind gives
            // null.
            ReservedWordToken cmd_token = mie.Command.Children.First() as ReservedWordToken;
            if(cmd_token == null)
            {
                return null;
            }

            var parameters = mie.Command.Parameter;
            StepDoWhileBase doWhileStep = null;
            // A parameter node that exists but has no children takes the parameterless path, the
            // same as a missing one.
            if(parameters != null && parameters.Children.Any())
            {
                doWhileStep = createMethodWithParamDoWhileStep(cmd_token, parameters, bodyStep);
            }
            else
            {
                doWhileStep = createMethodWithoutParamDoWhileStep(cmd_token, bodyStep);
            }

            // Inversion is set only on a built step; a null from either switch is returned
            // unchanged.
            if(doWhileStep != null & invert_flag)
            {
                doWhileStep.IsInvert = true;
            }

            return doWhileStep;
        }

        /// <summary>
        /// Maps commands written without arguments. The plain names leave Channel unset, while
        /// numbered names carry the channel in the word itself.
        /// </summary>
        StepDoWhileBase createMethodWithoutParamDoWhileStep(ReservedWordToken cmd_token, IQCodeStep substep)
        {
            switch(cmd_token.Id)
            {
                case ReservedWordId.VOICE:
                    return new StepDoWhileVoice { Step = substep };
                // The channel is the token's offset from V0, so V2 yields 2 as long as V0 to V3
                // stay consecutive in ReservedWordId. The operand keeps the token's location for
                // diagnostics.
                case ReservedWordId.V0:
                case ReservedWordId.V1:
                case ReservedWordId.V2:
                case ReservedWordId.V3:
                    return new StepDoWhileVoice {
                        Channel = new Operand((int)cmd_token.Id - (int)ReservedWordId.V0) { Location = cmd_token.Location },
                        Step = substep
                    };
                case ReservedWordId.PAUSEV:
                    return new StepDoWhilePauseV { Step = substep };
                // Same offset rule measured from PAUSEV0: PAUSEV3 yields channel 3.
                case ReservedWordId.PAUSEV0:
                case ReservedWordId.PAUSEV1:
                case ReservedWordId.PAUSEV2:
                case ReservedWordId.PAUSEV3:
                    return new StepDoWhilePauseV {
                        Channel = new Operand((int)cmd_token.Id - (int)ReservedWordId.PAUSEV0) { Location = cmd_token.Location },
                        Step = substep
                    };

                // Each pair of cases below maps two spellings to one step type.
                case ReservedWordId.MELODY:
                case ReservedWordId.M:
                    return new StepDoWhileMelody { Step = substep };
                case ReservedWordId.PAUSEM:
                case ReservedWordId.PAUSE_M:
                    return new StepDoWhilePauseM { Step = substep };
                case ReservedWordId.TICK:
                case ReservedWordId.DELAY:
                    return new StepDoWhileDelay { Step = substep };
                case ReservedWordId.SYSVAR_ACTION:
                    return new StepDoWhileAction { Step = substep };


                case ReservedWordId.OSCIO:
                    return new StepDoWhilePwmIO { Step = substep };
                case ReservedWordId.PAUSE_OSCIO:
                    return new StepDoWhilePausePwm { Step = substep };


                case ReservedWordId.CHECKSUM:
                    return new StepDoWhileChecksum { Step = substep };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only VOICE, PAUSEV, TICK and SYSVAR_ACTION accept an argument here. Numbered forms and
        /// every other command given arguments return null.
        /// </summary>
        StepDoWhileBase createMethodWithParamDoWhileStep(ReservedWordToken cmd_token, ICommandStepParameter parameters, IQCodeStep substep)
        {
            switch(cmd_token.Id)
            {
                case ReservedWordId.VOICE:
                    {
                        // OfType drops non-primitive children before counting, so only primitive
                        // arguments count toward the required one; two primitives or none give
                        // null.
                        var valueExprs = parameters.Children.OfType<PrimitiveExpression>();
                        if(valueExprs.Count() != 1)
                        {
                            return null;
                        }
                        var channel = StepCreatorUtil.CreateOperand(valueExprs.First());
                        return new StepDoWhileVoice {
                            Channel = channel,
                            Step = substep
                        };
                    }
                case ReservedWordId.PAUSEV:
                    {
                        var valueExprs = parameters.Children.OfType<PrimitiveExpression>();
                        if(valueExprs.Count() != 1)
                        {
                            return null;
                        }
                        var channel = StepCreatorUtil.CreateOperand(valueExprs.First());
                        return new StepDoWhilePauseV {
                            Channel = channel,
                            Step = substep
                        };
                    }
                // TICK's argument fills Thread rather than Channel. DELAY has no case here, so
                // DELAY with arguments returns null even though it matches TICK without them.
                case ReservedWordId.TICK:
                    {
                        var valueExprs = parameters.Children.OfType<PrimitiveExpression>();
                        if(valueExprs.Count() != 1)
                        {
                            return null;
                        }
                        var thread = StepCreatorUtil.CreateOperand(valueExprs.First());
                        return new StepDoWhileDelay {
                            Thread = thread,
                            Step = substep
                        };
                    }
                case ReservedWordId.SYSVAR_ACTION:
                    {
                        var valueExprs = parameters.Children.OfType<PrimitiveExpression>();
                        if(valueExprs.Count() != 1)
                        {
                            return null;
                        }
                        // The argument becomes the action step's Channel.
                        var thread = StepCreatorUtil.CreateOperand(valueExprs.First());
                        return new StepDoWhileAction {
                            Channel = thread,
                            Step = substep
                        };
                    }
                default:
                    return null;
            }
        }
    }
}
