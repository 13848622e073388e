/*
 * Turns a do-while whose condition is a built-in command call, optionally negated with !, into a
 * command-specific StepDoWhile step. CreateStep peels off at most one BooleanNot, and
 * createBareStep builds the body and reads the command's reserved word. It then branches on
 * whether the command has parameters. createMethodWithoutParamDoWhileStep maps bare keywords,
 * including channel-numbered variants, and createMethodWithParamDoWhileStep reads a single
 * primitive argument. A null from any stage is passed back unchanged, so an unsupported command,
 * argument count or operator yields no step.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators
{
    /// <summary>
    /// メソッドを条件とする「do while」。
    /// </summary>
    class MethodDoWhileStepCreator : DoWhileStepCreatorBase
    {
        /// <summary>
        /// Used by createBareStep to build every statement in the loop body.
        /// </summary>
        private IPathStepBuilder _stepBuilder;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="stepBuilder">メソッド内のステートメントを作るSteBuilder</param>
        public MethodDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            this._stepBuilder = stepBuilder;
        }

        protected override IDoWhileStep CreateStep(IEnumerable<Quaneno.QCode.Syntax.IStep> steps, Quaneno.QCode.Syntax.IExpression condition)
        {
            // The condition must be a method call or the negation of one; anything else, such as a
            // binary comparison, returns null.
            if(condition is MethodInvokeExpression)
            {
                return createBareStep(steps, condition as MethodInvokeExpression);
            }
            else if(condition is UnaryOperatorExpression)
            {
                var unary = condition as UnaryOperatorExpression;
                // Only logical not is accepted, and only when it directly wraps a call. A double
                // negation such as !!f() returns null, because the inner operand is itself a unary
                // expression, not a method invocation.
                if(unary.Id != Quaneno.QCode.Syntax.OperatorId.BooleanNot)
                {
                    return null;
                }
                if(!(unary.Expression is MethodInvokeExpression))
                {
                    return null;
                }

                var step = createBareStep(steps, unary.Expression as MethodInvokeExpression);
                // The null check is needed because createBareStep returns null for unknown
                // commands. When a step is returned, IsInvert records the negation on the same
                // step type that the bare call would produce.
                if(null != step)
                {
                    step.IsInvert = true;
                }

                return step;
            }

            return null;
        }

        /// <summary>
        /// !condがない場合のStepを返す。
        /// </summary>
        /// <param name="steps"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        private StepDoWhileBase createBareStep(IEnumerable<Quaneno.QCode.Syntax.IStep> steps, MethodInvokeExpression method)
        {
            // The body steps are built before the command is examined, so BuildStep runs for every
            // statement even when this method later returns null.
            var substep = new StepCollection();
            foreach (var s in steps)
                substep.Steps.Add(_stepBuilder.BuildStep(s));

            // do while(method)と仮定する
            var cmd_token = method.Command.Children.First() as ReservedWordToken; // コマンド名。だけ
            if (null == cmd_token)
                return null;

            var command_param = method.Command.Parameter;
            StepDoWhileBase step = null;
            // A parameter that is present but has no children takes the parameterless path, just
            // as a missing parameter does.
            if (null != command_param && command_param.Children.Any())
            {
                step = createMethodWithParamDoWhileStep(cmd_token, command_param, substep);
            }
            else
            {
                step = createMethodWithoutParamDoWhileStep(cmd_token, substep);
            }

            return step;
        }

        /// <summary>
        /// Maps a parameterless command keyword to its do-while step type. Several keywords share
        /// one type: music and melody both give StepDoWhileMelody, and thsleep and delayms both
        /// give StepDoWhileDelay. Keywords that are not listed fall out of the switch and return
        /// null.
        /// </summary>
        private StepDoWhileBase createMethodWithoutParamDoWhileStep(Quaneno.QCode.Syntax.ReservedWordToken cmd_token, IQCodeStep substep)
        {
            // 引数なしのメソッド用
            var keyword = cmd_token.Id;
            switch (keyword)
            {
                case Quaneno.QCode.Syntax.ReservedWordId.Voice:
                    {
                        return new StepDoWhileVoice() { Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.Voice0:
                case Quaneno.QCode.Syntax.ReservedWordId.Voice1:
                case Quaneno.QCode.Syntax.ReservedWordId.Voice2:
                case Quaneno.QCode.Syntax.ReservedWordId.Voice3:
                    {
                        // Numbered variants carry their channel in the keyword itself. Channel is
                        // the keyword's offset from Voice0 in ReservedWordId, so if the four
                        // values are consecutive, Voice2 gives a NumberModel of 2 located at the
                        // keyword token. Plain Voice leaves Channel unset.
                        return new StepDoWhileVoice() { 
                            Channel = new NumberModel((int)(keyword - Quaneno.QCode.Syntax.ReservedWordId.Voice0), (ITextLocation)cmd_token.Location),
                            Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.pausev:
                    {
                        return new StepDoWhilePauseV() { Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.pausev0:
                case Quaneno.QCode.Syntax.ReservedWordId.pausev1:
                case Quaneno.QCode.Syntax.ReservedWordId.pausev2:
                case Quaneno.QCode.Syntax.ReservedWordId.pausev3:
                    {
                        // Uses the same offset scheme as the voice variants, counted from pausev0,
                        // so pausev3 gives channel 3 when the values are consecutive.
                        return new StepDoWhilePauseV() { 
                            Channel = new NumberModel((int)(keyword - Quaneno.QCode.Syntax.ReservedWordId.pausev0), (ITextLocation)cmd_token.Location), 
                            Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.music:
                case Quaneno.QCode.Syntax.ReservedWordId.melody:
                    {
                        return new StepDoWhileMelody() { Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.pause:
                case Quaneno.QCode.Syntax.ReservedWordId.pausem:
                    {
                        return new StepDoWhilePauseM() { Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.ChUsed:
                    {
                        return new StepDoWhileChUsed() { Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.thsleep:
                case Quaneno.QCode.Syntax.ReservedWordId.delayms:
                    {
                        return new StepDoWhileDelay() { Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.action:
                    {
                        return new StepDoWhileAction() { Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.pausea:
                    {
                        return new StepDoWhilePauseA() { Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.pwmio:
                    {
                        return new StepDoWhilePwmIO() { Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.pausepwm:
                    {
                        return new StepDoWhilePausePwm() { Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.checksum: // checksumdata
                    {
                        return new StepDoWhileChecksum() { Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.i2cack:
                    {
                        return new StepDoWhileI2cAck() { Step = substep };
                    }

                case Quaneno.QCode.Syntax.ReservedWordId.ioexpexists:
                    {
                        return new StepDoWhileIoExpExists() { Step = substep };
                    }
            }

            return null;
        }

        /// <summary>
        /// Maps a command with arguments to its step and requires exactly one primitive expression
        /// among the parameter children. OfType ignores non-primitive children, so they do not
        /// count toward that one. Keywords that appear only in the parameterless switch, such as
        /// music, pause, thsleep, checksum and i2cack, return null here.
        /// </summary>
        private StepDoWhileBase createMethodWithParamDoWhileStep(Quaneno.QCode.Syntax.ReservedWordToken cmd_token, Quaneno.QCode.Syntax.ICommandStepParameter parameters, IQCodeStep substep)
        {
            var keyword = cmd_token.Id;
            switch (keyword)
            {
                case Quaneno.QCode.Syntax.ReservedWordId.Voice:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        // For voice, the argument becomes a NumberModel built from op.NumberValue
                        // and op.Location, so voice(2) gives channel 2. The channel is stored as a
                        // number model, unlike ChUsed and action below, which keep the Operand.
                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        return new StepDoWhileVoice() { Channel = new NumberModel(op.NumberValue,op.Location), Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.pausev:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        return new StepDoWhilePauseV() { Channel = new NumberModel(op.NumberValue, op.Location), Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.ChUsed:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        // ChUsed, action and pausea keep the Operand itself in Channel rather than
                        // wrapping it in a NumberModel.
                        return new StepDoWhileChUsed() { Channel = op, Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.delayms:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        // The delayms argument goes into Thread. A bare delayms or thsleep leaves
                        // Thread unset instead.
                        return new StepDoWhileDelay() { Thread = op, Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.action:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        return new StepDoWhileAction() { Channel = op, Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.pausea:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        return new StepDoWhilePauseA() { Channel = op, Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.pwmio:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        // pwmio and pausepwm store their single argument as Pin.
                        return new StepDoWhilePwmIO() { Pin = op, Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.pausepwm:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        return new StepDoWhilePausePwm() { Pin = op, Step = substep };
                    }
                case Quaneno.QCode.Syntax.ReservedWordId.ioexpexists:
                    {
                        var prim = parameters.Children.OfType<Quaneno.QCode.Syntax.PrimitiveExpression>();
                        if (prim.Count() != 1)
                            return null;

                        var op = StepCreatorUtil.CreateOperand(prim.First());
                        // ioexpexists stores its argument as ExpId.
                        return new StepDoWhileIoExpExists() { ExpId = op, Step = substep };
                    }
            }

            // Any other keyword with arguments returns null here, including numbered forms such as
            // voice1(x).
            return null;
        }
    }
}
