/*
 * Builds conditional steps whose condition is a call to a reserved-word command, either bare or
 * negated with the Neg operator. TryCreate sends the call to createBareStep, which reads the
 * command's first child as a reserved word and picks that keyword's creator through a cached
 * lookup. That creator builds the typed step from the single argument, and createBareStep then
 * attaches the node's branches. Negation is done by swapping the built step's true and false
 * branches rather than by a separate test.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY45.Model.Steps;

namespace Quaneno.QCode.Compiler.NY45.Builders.ConditionalStepCreators
{
    internal class MethodCreator : ConditionalStepCreatorBase
    {
        public MethodCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder)
        {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            step = default(IQCodeStep);

            var token = node.Expression;
            if (token is MethodInvokeExpression)
            {
                step = createBareStep((MethodInvokeExpression)token, node);

                // A bare call succeeds exactly when createBareStep produced a step; otherwise the
                // step stays null.
                return step != null;
            }
            if (token is UnaryOperatorExpression)
            {
                var unary = token as UnaryOperatorExpression;
                // Only logical negation of a method call is handled here; any other unary operator
                // or operand is declined.
                if (unary.Id != OperatorId.Neg)
                    return false;
                if (!(unary.Expression is MethodInvokeExpression))
                    return false;

                var methodStep = createBareStep(unary.Expression as MethodInvokeExpression, node);
                if (methodStep == null)
                    return false;

                // Invert the true/false path
                var tmpPath = methodStep.TruePath;
                var tmpPathModel = methodStep.FalsePath;
                methodStep.TruePath = tmpPathModel;
                methodStep.FalsePath = tmpPath;

                var tmpSteps = methodStep.TrueSteps;
                var tmpFalseSteps = methodStep.FalseSteps;
                methodStep.TrueSteps = tmpFalseSteps;
                methodStep.FalseSteps = tmpSteps;

                // If the original step had no false branch, the swap leaves the true side empty. A
                // StepSetMacro is then added so the true branch never has both path and steps
                // null.
                if (methodStep.TruePath == null && methodStep.TrueSteps == null)
                {
                    methodStep.AddTruePathStep(new StepSetMacro());
                }

                step = methodStep;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null before any branch is built when the command, its parameter, a reserved-word
        /// first child, a creator for that keyword or the creator's result is missing.
        /// </summary>
        private StepConditionalBase createBareStep(MethodInvokeExpression expr, IConditionalStep node)
        {
            if (expr.Command == null)
                return null;

            if (expr.Command.Parameter == null)
                return null;

            var commandElement = expr.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (commandElement == null)
                return null;

            var stepCreator = GetCreator(commandElement.Id);
            if (stepCreator == null)
                return null;

            var conditionalStep = stepCreator.Create(expr.Command.Parameter);
            if (conditionalStep == null)
                return null;

            BuildSubStep(node, conditionalStep);

            return conditionalStep;
        }

        /// <summary>
        /// PauseV and PAUSEV, and likewise Delay and DELAY, are distinct ids mapped to the same
        /// creator, so both spellings are accepted. Every other keyword yields null.
        /// </summary>
        private static IMethodStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
                case ReservedWordId.Voice:
                    return new VoiceCreator();
                case ReservedWordId.PauseV:
                case ReservedWordId.PAUSEV:
                    return new PauseVCreator();
                case ReservedWordId.Delay:
                case ReservedWordId.DELAY:
                    return new DelayCreator();
                case ReservedWordId.Action:
                    return new ActionCreator();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Holds one creator per keyword for each MethodCreator instance. A null from
        /// GetCreatorImpl is stored too, so an unsupported keyword is resolved once and stays
        /// unsupported.
        /// </summary>
        private readonly Dictionary<ReservedWordId, IMethodStepCreator> _cache = new Dictionary<ReservedWordId, IMethodStepCreator>();

        private IMethodStepCreator GetCreator(ReservedWordId keyword)
        {
            IMethodStepCreator creator;
            if (!_cache.TryGetValue(keyword, out creator))
            {
                creator = GetCreatorImpl(keyword);
                _cache[keyword] = creator;
            }
            return creator;
        }

        private interface IMethodStepCreator
        {
            StepConditionalBase Create(ICommandStepParameter parameter);
        }

        private class ActionCreator : IMethodStepCreator
        {
            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                // Exactly one argument is required; zero or several arguments reject the call.
                if (parameter.Expressions.Count() != 1)
                    return null;
                var ex = parameter.Expressions.First();
                NumberModel channelNumber;
                // The argument must convert to an integer under the Music expression style. The
                // operand then carries the converted value and its source location rather than the
                // expression itself.
                if (!StepCreatorUtil.TryConvertToInt(ex, ExpressionStyle.Music, out channelNumber))
                    return null;
                var step = new StepConditionalActionCh()
                {
                    Channel = new Operand(channelNumber.Value) { Location = channelNumber.Location },
                };
                return step;
            }
        }

        private class DelayCreator : IMethodStepCreator
        {
            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                if (parameter.Expressions.Count() != 1)
                    return null;
                // With the count already checked to be one, this takes that sole argument only if
                // it is a primitive expression. The operand is built from it unchanged and stored
                // as Thread.
                var ex = parameter.Expressions.OfType<PrimitiveExpression>().FirstOrDefault();
                if (ex == null)
                    return null;
                var step = new StepConditionalDelay()
                {
                    Thread = StepCreatorUtil.CreateOperand(ex),
                };
                return step;
            }
        }

        private class PauseVCreator : IMethodStepCreator
        {
            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                if (parameter.Expressions.Count() != 1)
                    return null;
                // The same single-primitive-argument rule applies as for delay, but the operand
                // becomes the step's Channel.
                var ex = parameter.Expressions.OfType<PrimitiveExpression>().FirstOrDefault();
                if (ex == null)
                    return null;
                var step = new StepConditionalPauseV()
                {
                    Channel = StepCreatorUtil.CreateOperand(ex),
                };
                return step;
            }
        }

        private class VoiceCreator : IMethodStepCreator
        {
            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                if (parameter.Expressions.Count() != 1)
                    return null;
                var ex = parameter.Expressions.First();
                NumberModel channelNumber;
                // The integer conversion here only validates the argument; the Channel operand is
                // still built from the original expression, not from the converted number.
                if (!StepCreatorUtil.TryConvertToInt(ex, ExpressionStyle.Music, out channelNumber))
                    return null;
                var step = new StepConditionalVoice()
                {
                    Channel = StepCreatorUtil.CreateOperand(ex),
                };
                return step;
            }
        }
    }
}
