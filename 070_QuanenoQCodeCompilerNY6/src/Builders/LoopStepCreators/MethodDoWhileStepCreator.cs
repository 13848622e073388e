/*
 * Turns a do-while whose condition is a state command into the matching StepDoWhile step.
 * CreateStep splits the condition with LoopConditionHelper.TryGetCommand, CreateLoop picks the
 * step class by command, and then the body is built and negation is recorded as IsInvert. Null
 * means the condition did not fit: either it is not a state command, or an argument was given to a
 * command that takes none. The command table is the same as in MethodCreator and
 * MethodWhileStepCreator.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators
{
    /// <summary>
    /// Builds a do-while step from a state command such as "Voice", "PauseV(2)" or "!Action(1)":
    /// the loop runs while the state holds, or while it does not when negated.
    /// </summary>
    internal class MethodDoWhileStepCreator : DoWhileStepCreatorBase
    {
        private readonly IPathStepBuilder stepBuilder;

        public MethodDoWhileStepCreator(IPathStepBuilder stepBuilder)
        {
            this.stepBuilder = stepBuilder;
        }

        protected override IDoWhileStep CreateStep(IEnumerable<IStep> steps, IExpression condition)
        {
            ReservedWordToken command;
            PrimitiveExpression argument;
            bool invert;
            // A condition that TryGetCommand does not recognize gives null before any step is
            // built.
            if (!LoopConditionHelper.TryGetCommand(condition, out command, out argument, out invert))
                return null;

            var loop = CreateLoop(command, argument);
            if (loop == null)
                return null;

            // The body is built only after the loop class is known, so a rejected condition never
            // builds the body's steps.
            loop.Step = LoopConditionHelper.BuildBody(stepBuilder, steps);
            // A loop has a single body, so negation is stored as a flag rather than applied by
            // swapping anything.
            loop.IsInvert = invert;
            return loop;
        }

        /// <summary>
        /// Commands that take no argument return null when given one.
        /// </summary>
        private static StepDoWhileBase CreateLoop(ReservedWordToken command, PrimitiveExpression argument)
        {
            // A bare command leaves operand null. Example: "Delay" gives a StepDoWhileDelay whose
            // Thread is null.
            var operand = argument == null ? null : StepCreatorUtil.CreateOperand(argument);
            switch (command.Id)
            {
                case ReservedWordId.SYSVAR_VOICE:
                case ReservedWordId.SYSVAR_VOICE0:
                case ReservedWordId.SYSVAR_VOICE1:
                case ReservedWordId.SYSVAR_VOICE2:
                case ReservedWordId.SYSVAR_VOICE3:
                case ReservedWordId.SYSVAR_VOICE4:
                case ReservedWordId.SYSVAR_VOICE5:
                    // The voice and PauseV families pass the raw argument to GetVoiceChannel, not
                    // operand, for both the bare and the numbered words.
                    return new StepDoWhileVoice { Channel = LoopConditionHelper.GetVoiceChannel(command, argument) };
                case ReservedWordId.PAUSEV:
                case ReservedWordId.PAUSEV0:
                case ReservedWordId.PAUSEV1:
                case ReservedWordId.PAUSEV2:
                case ReservedWordId.PAUSEV3:
                case ReservedWordId.PAUSEV4:
                case ReservedWordId.PAUSEV5:
                    return new StepDoWhilePauseV { Channel = LoopConditionHelper.GetVoiceChannel(command, argument) };
                case ReservedWordId.DELAY:
                case ReservedWordId.SYSVAR_DELAY:
                    return new StepDoWhileDelay { Thread = operand };
                case ReservedWordId.SYSVAR_ACTION:
                    return new StepDoWhileAction { Channel = operand };
                case ReservedWordId.PAUSEA:
                    return new StepDoWhilePauseA { Channel = operand };
                case ReservedWordId.SYSVAR_CHUSED:
                    return new StepDoWhileChUsed { Channel = operand };
            }

            // Example: "PauseM(1)" matches nothing in the first switch and has an argument, so
            // null is returned here.
            if (argument != null)
                return null;
            switch (command.Id)
            {
                case ReservedWordId.MELODY:
                case ReservedWordId.SYSVAR_MELODY:
                    return new StepDoWhileMelody();
                case ReservedWordId.PAUSEM:
                    return new StepDoWhilePauseM();
                case ReservedWordId.SYSVAR_PWMIO:
                    return new StepDoWhilePwmIO();
                case ReservedWordId.PAUSE_PWM:
                    return new StepDoWhilePausePwm();
                case ReservedWordId.SYSVAR_CHECKSUM:
                    return new StepDoWhileChecksum();
                // Unknown reserved words also give null, so CreateStep returns null.
                default:
                    return null;
            }
        }
    }
}
