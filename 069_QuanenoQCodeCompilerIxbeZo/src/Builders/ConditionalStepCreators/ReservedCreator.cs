/*
 * Builds conditional steps for conditions that are a bare reserved-word call, optionally negated
 * with Not. createBareStep accepts only a command with no parameter whose first child is a
 * reserved word. It maps that keyword to a step type and builds the step's branches through
 * BuildSubStep. For a negated call, the finished step has its true and false paths and step lists
 * swapped. Any other expression returns false with a null step.
 */
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.ConditionalStepCreators
{
    internal class ReservedCreator : ConditionalStepCreatorBase
    {
        public ReservedCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        /// <summary>
        /// A direct call reports success exactly when a step was built. The Not form returns false
        /// for any other unary operator, for any operand that is not a call, or when no step was
        /// built.
        /// </summary>
        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            var expr = node.Expression;

            if (expr is MethodInvokeExpression)
            {
                step = createBareStep(expr as MethodInvokeExpression, node);
                return step != null;
            }
            if (expr is UnaryOperatorExpression)
            {
                step = null;

                var unaryOp = expr as UnaryOperatorExpression;
                if (unaryOp.Id != OperatorId.Not)
                    return false;

                if (!(unaryOp.Expression is MethodInvokeExpression))
                    return false;

                var sr = createBareStep(unaryOp.Expression as MethodInvokeExpression, node);
                if (sr == null)
                    return false;

                // The swap happens after BuildSubStep, so the branches are built for the plain
                // call and then exchanged. Path names and step collections are both swapped so
                // that each side keeps its own pair.
                NameModel truePath = sr.TruePath;
                NameModel falsePath = sr.FalsePath;
                sr.TruePath = falsePath;
                sr.FalsePath = truePath;

                var trueSteps = sr.TrueSteps;
                var falseSteps = sr.FalseSteps;
                sr.TrueSteps = falseSteps;
                sr.FalseSteps = trueSteps;

                // If the original false side was empty, the new true side would have neither a
                // path nor steps, so an empty StepCollection is added to give it one.
                if (sr.TruePath == null && sr.TrueSteps == null)
                    sr.AddTruePathStep(new StepCollection());

                step = sr;
                return true;
            }

            step = null;
            return false;
        }

        private StepConditionalBase createBareStep(MethodInvokeExpression expr, IConditionalStep node)
        {
            // A command that carries a parameter is not a bare call and gets no step here.
            if (expr.Command == null || expr.Command.Parameter != null)
                return null;

            // Only the command's first child is examined, and it must be a reserved word.
            var keyword = expr.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (keyword == null)
                return null;

            var step = CreateStepByKeyword(keyword);
            if (step == null)
                return null;

            BuildSubStep(node, step);

            return step;
        }

        /// <summary>
        /// The numbered channel keywords store a zero-based channel: Ch1 maps to 0 and Ch6 maps to
        /// 5. The unnumbered forms leave Channel unset.
        /// </summary>
        private static StepConditionalBase CreateStepByKeyword(ReservedWordToken keyword)
        {
            switch (keyword.Id)
            {
                case ReservedWordId.I2cWrite:
                    return new StepConditionalI2cAck();

                case ReservedWordId.VoicePause:
                    return new StepConditionalVoice();
                case ReservedWordId.VoicePauseCh1:
                    return new StepConditionalVoice { Channel = new NumberModel(0, keyword.Location) };
                case ReservedWordId.VoicePauseCh2:
                    return new StepConditionalVoice { Channel = new NumberModel(1, keyword.Location) };
                case ReservedWordId.VoicePauseCh3:
                    return new StepConditionalVoice { Channel = new NumberModel(2, keyword.Location) };
                case ReservedWordId.VoicePauseCh4:
                    return new StepConditionalVoice { Channel = new NumberModel(3, keyword.Location) };
                case ReservedWordId.VoicePauseCh5:
                    return new StepConditionalVoice { Channel = new NumberModel(4, keyword.Location) };
                case ReservedWordId.VoicePauseCh6:
                    return new StepConditionalVoice { Channel = new NumberModel(5, keyword.Location) };

                // VPause and VPauseAll build the same channel-less step. Each keyword pair below
                // likewise shares one step type.
                case ReservedWordId.VPause:
                case ReservedWordId.VPauseAll:
                    return new StepConditionalPauseV();
                case ReservedWordId.VPauseCh1:
                    return new StepConditionalPauseV { Channel = new NumberModel(0, keyword.Location) };
                case ReservedWordId.VPauseCh2:
                    return new StepConditionalPauseV { Channel = new NumberModel(1, keyword.Location) };
                case ReservedWordId.VPauseCh3:
                    return new StepConditionalPauseV { Channel = new NumberModel(2, keyword.Location) };
                case ReservedWordId.VPauseCh4:
                    return new StepConditionalPauseV { Channel = new NumberModel(3, keyword.Location) };
                case ReservedWordId.VPauseCh5:
                    return new StepConditionalPauseV { Channel = new NumberModel(4, keyword.Location) };
                case ReservedWordId.VPauseCh6:
                    return new StepConditionalPauseV { Channel = new NumberModel(5, keyword.Location) };

                case ReservedWordId.Delay:
                case ReservedWordId.Delay10ns:
                    return new StepConditionalDelay();

                case ReservedWordId.Play:
                case ReservedWordId.PlaySysBeep:
                    return new StepConditionalMelody();

                case ReservedWordId.BeepPause:
                case ReservedWordId.PauseBeep:
                    return new StepConditionalPauseM();

                case ReservedWordId.Checksum:
                    return new StepConditionalChecksum();

                case ReservedWordId.ActionCh:
                    return new StepConditionalActionCh();

                case ReservedWordId.ChUsed:
                    return new StepConditionalChUsed();

                case ReservedWordId.PauseAppl:
                    return new StepConditionalPauseA();

                case ReservedWordId.PwmIOCh:
                    return new StepConditionalPwmIO();

                case ReservedWordId.PausePwm:
                    return new StepConditionalPausePwm();

                case ReservedWordId.IoExpExists:
                    return new StepConditionalIoExpExists();

                // Unlisted keywords yield null, which makes TryCreate return false.
                default:
                    return null;
            }
        }
    }
}
