/*
 * Builds while-loop steps whose condition is a method call on a reserved command word, optionally
 * negated with Not. CreateStep unwraps the condition. createBareStep builds the loop body into one
 * StepSetMacro and reads the command keyword. One of two switches then picks the concrete
 * StepWhile type, depending on whether the call has parameters. An unsupported shape, operator,
 * command or argument count yields null instead of a step.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators
{
    
    internal class MethodWhileStepCreator : WhileStepCreatorBase
    {
        /// <summary>
        /// Builder that turns each body IStep into an IQCodeStep; it is set once at construction
        /// and used for every loop this creator builds.
        /// </summary>
        private PathStepBuilder _stepBuilder;

        public MethodWhileStepCreator(PathStepBuilder stepBuilder)
        {
            _stepBuilder = stepBuilder;
        }
        
        /// <summary>
        /// Accepts either a bare method call or Not applied to a method call; every other condition
        /// type returns null.
        /// </summary>
        protected override IWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            if (condition is MethodInvokeExpression)
            {
                return createBareStep(steps, condition as MethodInvokeExpression);
            }
            else if (condition is UnaryOperatorExpression)
            {
                UnaryOperatorExpression expr = condition as UnaryOperatorExpression;
                // Only logical Not is unwrapped; any other unary operator makes the condition
                // unsupported here.
                if (expr.Id != OperatorId.Not)
                    return null;
                if (!(expr.Expression is MethodInvokeExpression))
                    return null;

                StepWhileBase ret = createBareStep(steps, (expr.Expression as MethodInvokeExpression));
                // A null from createBareStep passes through unchanged, so IsInvert is set only on
                // a real step.
                if (ret != null)
                {
                    ret.IsInvert = true;
                }
                return ret;
            }
            return null;
        }

        /// <summary>
        /// The body steps are built before the command is checked, so the builder runs on them even
        /// when this method then returns null.
        /// </summary>
        private StepWhileBase createBareStep(IEnumerable<IStep> steps, MethodInvokeExpression condition)
        {

            StepSetMacro macro = new StepSetMacro();
            foreach (IStep step in steps)
            {
                macro.Steps.Add(_stepBuilder.BuildStep(step));
            }

            // The command's first child must be a reserved word; an identifier or any other token
            // there makes the loop unsupported.
            var cmd_token = ((Node)condition.Command).Children.First() as ReservedWordToken;
            if (cmd_token == null)
                return null;

            var method_param = condition.Command.Parameter;

            StepWhileBase step_bare = null;
            // A parameter node with no children counts as no parameters and takes the
            // parameterless path.
            if (method_param != null && ((INode)method_param).Children.Any())
            {
                step_bare = createMethodWithParamWhileStep(cmd_token, method_param, macro);
            }
            else
            {
                step_bare = createMethodWithoutParamWhileStep(cmd_token, macro);
            }
            return step_bare;
        }

        /// <summary>
        /// Maps a parameterless command to its while step with only the body set. Delay and
        /// InitDelay both give StepWhileDelay. Checksum and Calibrate appear only in this switch,
        /// so the same commands with parameters yield null.
        /// </summary>
        private StepWhileBase createMethodWithoutParamWhileStep(ReservedWordToken cmd_token, IQCodeStep substep)
        {
            switch (cmd_token.Id)
            {
                case ReservedWordId.Cmd_Delay:
                case ReservedWordId.Cmd_InitDelay:
                    return new StepWhileDelay() { Step = substep };
                case ReservedWordId.Cmd_PauseD:
                    return new StepWhilePauseD() { Step = substep };
                case ReservedWordId.Cmd_ChannelIn:
                    return new StepWhileAction() { Step = substep };
                case ReservedWordId.Cmd_PauseA:
                    return new StepWhilePauseA() { Step = substep };
                case ReservedWordId.Cmd_PWMIO:
                    return new StepWhilePwmIO() { Step = substep };
                case ReservedWordId.Cmd_PausePWM:
                    return new StepWhilePausePwm() { Step = substep };
                case ReservedWordId.Cmd_HoldPWM:
                    return new StepWhileHoldPwm() { Step = substep };
                case ReservedWordId.Cmd_Checksum:
                    return new StepWhileChecksum() { Step = substep };
                case ReservedWordId.Cmd_Calibrate:
                    return new StepWhileCalibrate() { Step = substep };
                case ReservedWordId.Cmd_Pause:
                    return new StepWhilePause() { Step = substep };
            }

            return null;
        }

        /// <summary>
        /// Each supported command takes exactly one primitive argument, converted like any other
        /// operand. Delay, PauseD, PWMIO, PausePWM, HoldPWM and Pause store it as Thread, while
        /// ChannelIn and PauseA store it as Channel. InitDelay, Checksum and Calibrate have no case
        /// here.
        /// </summary>
        private StepWhileBase createMethodWithParamWhileStep(ReservedWordToken cmd_token, ICommandStepParameter parameters, IQCodeStep substep)
        {
            var id = cmd_token.Id;
            switch (id)
            {
                case ReservedWordId.Cmd_Delay:
                    {
                        // Non-primitive children are dropped before counting, so one number next
                        // to one nested expression still counts as a single argument.
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand thread = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhileDelay() { Thread = thread, Step = substep };
                    }
                case ReservedWordId.Cmd_PauseD:
                    {
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand thread = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhilePauseD() { Thread = thread, Step = substep };
                    }
                case ReservedWordId.Cmd_ChannelIn:
                    {
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand channel = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhileAction() { Channel = channel, Step = substep };
                    }
                case ReservedWordId.Cmd_PauseA:
                    {
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand channel = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhilePauseA() { Channel = channel, Step = substep };
                    }
                case ReservedWordId.Cmd_PWMIO:
                    {
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand thread = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhilePwmIO() { Thread = thread, Step = substep };
                    }
                case ReservedWordId.Cmd_PausePWM:
                    {
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand thread = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhilePausePwm() { Thread = thread, Step = substep };
                    }
                case ReservedWordId.Cmd_HoldPWM:
                    {
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand thread = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhileHoldPwm() { Thread = thread, Step = substep };
                    }
                case ReservedWordId.Cmd_Pause:
                    {
                        var exprs = ((INode)parameters).Children.OfType<PrimitiveExpression>();
                        if (exprs.Count() != 1)
                            return null;
                        NY9TOperand thread = NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(exprs.First()));

                        return new StepWhilePause() { Thread = thread, Step = substep };
                    }
            }

            // Reached for any command without a case above.
            return null;
        }
    }
}
