/*
 * Converts a while loop whose condition is a command invocation, optionally negated with Not, into
 * a while step of the NY45 step model. It works the same way as the do-while creator but produces
 * StepWhile types. CreateStep unwraps Not, builds all body steps through the injected path step
 * builder into a StepCollection, and reads the command's first reserved word. That word chooses
 * between a switch for argument-free commands, including the numbered channel names, and a switch
 * for commands with a single primitive argument. Unsupported shapes return null, and the negation
 * becomes IsInvert only after a step exists.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators
{
    class MethodInvokeWhileStepCreator : WhileStepCreatorBase
    {
        /// <summary>
        /// Converts each body step; the constructor sets it once and every CreateStep call reuses
        /// it.
        /// </summary>
        private IPathStepBuilder _stepBuilder;
        public MethodInvokeWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }
        /// <summary>
        /// Yields null for any condition other than a method invocation or Not around one.
        /// </summary>
        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            //  for(V1)~for|....
            bool invert_flag = false;
            // Null unless the condition is itself an invocation; the unary branch below may still
            // set it.
            MethodInvokeExpression mie = condition as MethodInvokeExpression;
            if(condition is UnaryOperatorExpression)
            {
                UnaryOperatorExpression ue = condition as UnaryOperatorExpression;
                // Not is the only accepted unary operator; any other one rejects the loop.
                if(ue.Id != OperatorId.Not)
                {
                    return null;
                }
                // Remembered until the end, because the step that carries IsInvert is created
                // later.
                invert_flag = true;
                mie = ue.Expression as MethodInvokeExpression;
            }
            if(mie == null)
            {
                return null;
            }
            // Body conversion happens before the command is checked, so it runs even for loops
            // that end up returning null.
            StepCollection bodyStep = new StepCollection();
            foreach(IStep step in steps)
            {
                bodyStep.Steps.Add(_stepBuilder.BuildStep(step));
            }
            // The command must begin with a reserved word; if its first child is some other token,
            // the result is null.
            ReservedWordToken cmd_token = mie.Command.Children.First() as ReservedWordToken;
            if(cmd_token == null)
            {
                return null;
            }

            var parameters = mie.Command.Parameter;
            StepWhileBase whileStep = null;
            // Empty parameter lists are routed to the argument-free switch, just like a missing
            // parameter node.
            if(parameters != null && parameters.Children.Any())
            {
                whileStep = createMethodWithParamWhileStep(cmd_token, parameters, bodyStep);
            }
            else
            {
                whileStep = createMethodWithoutParamWhileStep(cmd_token, bodyStep);
            }

            // A null step skips inversion and is passed back as is.
            if(whileStep != null & invert_flag)
            {
                whileStep.IsInvert = true;
            }

            return whileStep;
        }

        /// <summary>
        /// Handles commands without arguments. VOICE, PAUSEV and the rest leave their operand
        /// unset, while V0 to V3 and PAUSEV0 to PAUSEV3 derive a channel from the word.
        /// </summary>
        StepWhileBase createMethodWithoutParamWhileStep(ReservedWordToken cmd_token, IQCodeStep substep)
        {
            switch(cmd_token.Id)
            {
                case ReservedWordId.VOICE:
                    return new StepWhileVoice { Step = substep };
                case ReservedWordId.V0:
                case ReservedWordId.V1:
                case ReservedWordId.V2:
                case ReservedWordId.V3:
                    // Channel number is the enum distance from V0. For example V1 gives 1,
                    // provided V0 to V3 are consecutive in ReservedWordId. The token location
                    // travels with the operand.
                    return new StepWhileVoice
                    {
                        Channel = new Operand((int)cmd_token.Id - (int)ReservedWordId.V0) { Location = cmd_token.Location },
                        Step = substep
                    };
                case ReservedWordId.PAUSEV:
                    return new StepWhilePauseV { Step = substep };
                case ReservedWordId.PAUSEV0:
                case ReservedWordId.PAUSEV1:
                case ReservedWordId.PAUSEV2:
                case ReservedWordId.PAUSEV3:
                    // Distance from PAUSEV0 gives the channel, for example PAUSEV2 gives 2.
                    return new StepWhilePauseV
                    {
                        Channel = new Operand((int)cmd_token.Id - (int)ReservedWordId.PAUSEV0) { Location = cmd_token.Location },
                        Step = substep
                    };

                // MELODY and M, PAUSEM and PAUSE_M, and TICK and DELAY are each accepted as two
                // spellings of one step.
                case ReservedWordId.MELODY:
                case ReservedWordId.M:
                    return new StepWhileMelody { Step = substep };
                case ReservedWordId.PAUSEM:
                case ReservedWordId.PAUSE_M:
                    return new StepWhilePauseM { Step = substep };
                case ReservedWordId.TICK:
                case ReservedWordId.DELAY:
                    return new StepWhileDelay { Step = substep };
                case ReservedWordId.SYSVAR_ACTION:
                    return new StepWhileAction { Step = substep };


                case ReservedWordId.OSCIO:
                    return new StepWhilePwmIO { Step = substep };
                case ReservedWordId.PAUSE_OSCIO:
                    return new StepWhilePausePwm { Step = substep };


                case ReservedWordId.CHECKSUM:
                    return new StepWhileChecksum { Step = substep };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Accepts arguments only for VOICE, PAUSEV, TICK and SYSVAR_ACTION; everything else,
        /// including the numbered names, returns null.
        /// </summary>
        StepWhileBase createMethodWithParamWhileStep(ReservedWordToken cmd_token, ICommandStepParameter parameters, IQCodeStep substep)
        {
            switch(cmd_token.Id)
            {
                case ReservedWordId.VOICE:
                    {
                        // Only primitive children are counted after OfType filters the rest;
                        // anything other than exactly one makes the loop unsupported.
                        var valueExprs = parameters.Children.OfType<PrimitiveExpression>();
                        if(valueExprs.Count() != 1)
                        {
                            return null;
                        }
                        var channel = StepCreatorUtil.CreateOperand(valueExprs.First());
                        return new StepWhileVoice
                        {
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
                        return new StepWhilePauseV
                        {
                            Channel = channel,
                            Step = substep
                        };
                    }
                // For TICK the single argument is stored as Thread. DELAY is missing from this
                // switch, so DELAY with arguments gives null.
                case ReservedWordId.TICK:
                    {
                        var valueExprs = parameters.Children.OfType<PrimitiveExpression>();
                        if(valueExprs.Count() != 1)
                        {
                            return null;
                        }
                        var thread = StepCreatorUtil.CreateOperand(valueExprs.First());
                        return new StepWhileDelay
                        {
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
                        // The argument is assigned to Channel of the action step.
                        var thread = StepCreatorUtil.CreateOperand(valueExprs.First());
                        return new StepWhileAction
                        {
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
