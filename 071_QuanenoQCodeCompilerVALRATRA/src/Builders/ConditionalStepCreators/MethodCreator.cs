using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.ConditionalStepCreators
{
    /// <summary>
    /// A state keyword called with one argument, optionally negated with "!": "if (Voice(2))",
    /// "if (!PauseV(1))", "if (Delay(0))", "if (Action(3))", "if (ChUsed(1))", "if (PauseA(2))".
    /// The bare keywords without an argument are built by ReservedCreator.
    /// </summary>
    internal class MethodCreator : ConditionalStepCreatorBase
    {
        public MethodCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = null;
            var expr = node.Expression;
            var invert = false;

            var unary = expr as UnaryOperatorExpression;
            if (unary != null)
            {
                if (unary.Id != OperatorId.NOT)
                    return false;
                invert = true;
                expr = unary.Expression;
            }

            var call = expr as MethodInvokeExpression;
            if (call == null)
                return false;

            var conditional = CreateStep(call);
            if (conditional == null)
                return false;

            // The branches are built in source order before a negation swaps them.
            BuildSubStep(node, conditional);
            if (invert)
                Invert(conditional);
            step = conditional;
            return true;
        }

        /// <summary>
        /// Null when the call has no argument list, more or fewer than one argument, a first word
        /// that is not a reserved word, or a keyword this chip does not test.
        /// </summary>
        internal static StepConditionalBase CreateStep(MethodInvokeExpression call)
        {
            if (call.Command == null || call.Command.Parameter == null)
                return null;

            var keyword = call.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (keyword == null)
                return null;

            var args = call.Command.Parameter.Expressions.ToList();
            if (args.Count != 1)
                return null;
            var arg = args[0];

            // Only the words the lexer gives are listed; the short CMV/CPV/CCH... ids have no
            // keyword text.
            NumberModel number;
            switch (keyword.Id)
            {
                case ReservedWordId.SYSVAR_VOICE:
                    if (!StepCreatorUtil.TryConvertToInt(arg, ExpressionStyle.Both, out number))
                        return null;
                    return new StepConditionalVoice { Channel = number };

                case ReservedWordId.PAUSEV:
                case ReservedWordId.SYSVAR_PAUSEV:
                    if (!StepCreatorUtil.TryConvertToInt(arg, ExpressionStyle.Both, out number))
                        return null;
                    return new StepConditionalPauseV { Channel = number };

                case ReservedWordId.DELAY:
                case ReservedWordId.SYSVAR_DELAY:
                    // The delay thread is a plain number.
                    if (!StepCreatorUtil.TryConvertToInt(arg, ExpressionStyle.Number, out number))
                        return null;
                    return new StepConditionalDelay { Thread = new Operand(number.Value) { Location = number.Location } };

                case ReservedWordId.SYSVAR_ACTION:
                    if (!StepCreatorUtil.TryConvertToInt(arg, ExpressionStyle.Both, out number))
                        return null;
                    return new StepConditionalActionCh { Channel = new Operand(number.Value) { Location = number.Location } };

                case ReservedWordId.SYSVAR_CHUSED:
                    if (!StepCreatorUtil.TryConvertToInt(arg, ExpressionStyle.Both, out number))
                        return null;
                    return new StepConditionalChUsed { Channel = new Operand(number.Value) { Location = number.Location } };

                case ReservedWordId.PAUSEA:
                    // Kept as a general operand; the step checks the channel range.
                    var channel = StepCreatorUtil.CreateOperand(arg);
                    if (channel == null)
                        return null;
                    return new StepConditionalPauseA { Channel = channel };

                default:
                    return null;
            }
        }
    }
}
