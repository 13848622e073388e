/*
 * Recognizes an if condition that is a state command and builds the matching conditional step.
 * LoopConditionHelper.TryGetCommand splits the condition into the command, its optional argument
 * and a negation flag. CreateConditional maps the command to a step class, and BuildSubStep then
 * fills in the branches. The same command table is used by the while and do-while creators, which
 * keep negation as an IsInvert flag instead.
 */
using Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY6.Builders.ConditionalStepCreators
{
    /// <summary>
    /// A state command as the condition, bare or with one argument, optionally negated: "if
    /// (Voice)", "if (PauseV(2))", "if (!Action(1))". Negation swaps the branches.
    /// </summary>
    internal class MethodCreator : ConditionalStepCreatorBase
    {
        public MethodCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;
            ReservedWordToken command;
            PrimitiveExpression argument;
            bool invert;
            // A condition that TryGetCommand rejects returns false before anything is built.
            if (!LoopConditionHelper.TryGetCommand(node.Expression, out command, out argument, out invert))
                return false;

            var conditional = CreateConditional(command, argument);
            if (conditional == null)
                return false;

            // Invert runs only after BuildSubStep, because negation swaps the branches and they
            // must exist first.
            BuildSubStep(node, conditional);
            if (invert)
                Invert(conditional);
            step = conditional;
            return true;
        }

        /// <summary>
        /// Commands that take no argument return null when given one.
        /// </summary>
        private static StepConditionalBase CreateConditional(ReservedWordToken command, PrimitiveExpression argument)
        {
            // operand stays null for a bare command. So "Delay" or "Action" without an argument
            // produces a step whose Thread or Channel is null.
            var operand = argument == null ? null : StepCreatorUtil.CreateOperand(argument);
            // Commands in this switch accept an argument or none, and each one returns at once.
            switch (command.Id)
            {
                case ReservedWordId.SYSVAR_VOICE:
                case ReservedWordId.SYSVAR_VOICE0:
                case ReservedWordId.SYSVAR_VOICE1:
                case ReservedWordId.SYSVAR_VOICE2:
                case ReservedWordId.SYSVAR_VOICE3:
                case ReservedWordId.SYSVAR_VOICE4:
                case ReservedWordId.SYSVAR_VOICE5:
                    // Both the numbered words such as SYSVAR_VOICE2 and the bare Voice word with
                    // an argument go through GetVoiceChannel, which receives the raw argument
                    // rather than operand.
                    return new StepConditionalVoice { Channel = LoopConditionHelper.GetVoiceChannel(command, argument) };
                case ReservedWordId.PAUSEV:
                case ReservedWordId.PAUSEV0:
                case ReservedWordId.PAUSEV1:
                case ReservedWordId.PAUSEV2:
                case ReservedWordId.PAUSEV3:
                case ReservedWordId.PAUSEV4:
                case ReservedWordId.PAUSEV5:
                    return new StepConditionalPauseV { Channel = LoopConditionHelper.GetVoiceChannel(command, argument) };
                case ReservedWordId.DELAY:
                case ReservedWordId.SYSVAR_DELAY:
                    // DELAY and SYSVAR_DELAY both lead to the same step, with the argument stored
                    // as Thread.
                    return new StepConditionalDelay { Thread = operand };
                case ReservedWordId.SYSVAR_ACTION:
                    return new StepConditionalActionCh { Channel = operand };
                case ReservedWordId.PAUSEA:
                    return new StepConditionalPauseA { Channel = operand };
                case ReservedWordId.SYSVAR_CHUSED:
                    return new StepConditionalChUsed { Channel = operand };
            }

            // Only commands that take no argument remain past this point. Example: "Melody(1)"
            // reaches this check with an argument, so null is returned and TryCreate reports
            // false.
            if (argument != null)
                return null;
            switch (command.Id)
            {
                case ReservedWordId.MELODY:
                case ReservedWordId.SYSVAR_MELODY:
                    return new StepConditionalMelody();
                case ReservedWordId.PAUSEM:
                    return new StepConditionalPauseM();
                case ReservedWordId.SYSVAR_PWMIO:
                    return new StepConditionalPwmIO();
                case ReservedWordId.PAUSE_PWM:
                    return new StepConditionalPausePwm();
                case ReservedWordId.SYSVAR_CHECKSUM:
                    return new StepConditionalChecksum();
                // Any reserved word that is not a state command gives null, and no conditional is
                // built.
                default:
                    return null;
            }
        }
    }
}
