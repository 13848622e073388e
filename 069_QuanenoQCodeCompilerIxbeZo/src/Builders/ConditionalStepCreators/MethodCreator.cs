/*
 * Builds conditional steps from method-call conditions, a reserved-word command with its
 * parameters, either bare or wrapped in `not`. TryCreate dispatches on the expression shape.
 * createBareStep reads the command's leading reserved word and asks a per-keyword inner creator to
 * build the step from the parameters, then passes it to the base class's BuildSubStep. Keyword
 * creators are made on first use and kept in a per-instance cache. For `not`, the finished step's
 * true and false branches are swapped afterwards, so negation needs no separate step types.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.ConditionalStepCreators
{
    internal class MethodCreator : ConditionalStepCreatorBase
    {
        /// <summary>
        /// Holds every keyword already looked up, including null for keywords with no creator, so
        /// an unsupported keyword goes through the switch only once per MethodCreator.
        /// </summary>
        private readonly Dictionary<ReservedWordId, IMethodStepCreator> _cache = new Dictionary<ReservedWordId, IMethodStepCreator>();

        #region - Constructor -

        public MethodCreator(PathStepBuilder builder)
            : base(builder)
        {
        }

        #endregion

        #region - Override Methods -

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            IExpression expr = node.Expression;
            if (expr is MethodInvokeExpression)
            {
                // A null from createBareStep means the call was not recognised or its arguments
                // were rejected, and TryCreate then returns false.
                step = createBareStep(expr as MethodInvokeExpression, node);
                return step != null;
            }
            else if (expr is UnaryOperatorExpression)
            {
                step = null;
                var uoe = expr as UnaryOperatorExpression;

                // Only the logical `not` operator is handled; any other unary operator, or a `not`
                // over anything but a method call, is declined.
                if (uoe.Id != OperatorId.not)
                    return false;

                if (uoe.Expression is MethodInvokeExpression == false)
                    return false;

                var stpStep = createBareStep(uoe.Expression as MethodInvokeExpression, node);
                if (stpStep == null)
                    return false;

                // The swap comes after createBareStep, so whatever BuildSubStep placed in the
                // branches is what gets swapped. Swapping both the path and the step list keeps
                // each branch's two fields together.
                var truePath = stpStep.TruePath;
                stpStep.TruePath = stpStep.FalsePath;
                stpStep.FalsePath = truePath;

                var trueSteps = stpStep.TrueSteps;
                stpStep.TrueSteps = stpStep.FalseSteps;
                stpStep.FalseSteps = trueSteps;

                // If neither true field is set after the swap, an empty StepCollection is added so
                // the step still has a true branch.
                if (stpStep.TruePath == null && stpStep.TrueSteps == null)
                {
                    stpStep.AddTruePathStep(new StepCollection());
                }

                step = stpStep;
                return true;
            }

            step = null;
            return false;
        }

        #endregion

        #region - Method -

        private StepConditionalBase createBareStep(MethodInvokeExpression expr, IConditionalStep node)
        {
            // Without a command or a parameter object there is nothing to dispatch on, so no step
            // is made.
            if (expr.Command == null || expr.Command.Parameter == null)
                return null;

            // The keyword comes from the command's first child only; if that child is not a
            // reserved word, the result is null.
            var refFunc = expr.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (refFunc == null)
                return null;

            IMethodStepCreator creator = GetCreator(refFunc.Id);
            if (creator == null)
                return null;


            // Each inner creator returns null when the argument count or kind does not fit, and
            // that null is passed on here.
            var step = creator.Create(expr.Command.Parameter);
            if (step == null)
                return null;

            BuildSubStep(node, step);

            return step;
        }

        /// <summary>
        /// Several keywords share one creator: pausev and playservo both build
        /// StepConditionalPauseV, and delay and wait both build StepConditionalDelay. Keywords not
        /// listed map to null.
        /// </summary>
        private static IMethodStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
                case ReservedWordId.voice:
                    return new VoiceCreator();
                case ReservedWordId.pausev:
                case ReservedWordId.playservo:
                    return new PauseVCreator();
                case ReservedWordId.delay:
                case ReservedWordId.wait:
                    return new DelayCreator();
                case ReservedWordId.action:
                    return new ActionCreator();
                case ReservedWordId.chUsed:
                    return new ChusedCreator();
                case ReservedWordId.pausea:
                    return new PauseACreator();
                case ReservedWordId.pwmio:
                    return new PwmIoCreator();
                case ReservedWordId.pausepwm:
                    return new PausePwmCreator();
                case ReservedWordId.ioexpexists:
                    return new IoExpExistsCreator();
                default:
                    return null;
            }
        }
        /// <summary>
        /// The inner creators hold no fields, so one instance per keyword is reused for every later
        /// call on this MethodCreator.
        /// </summary>
        private IMethodStepCreator GetCreator(ReservedWordId keyword)
        {
            IMethodStepCreator creator;
            if (_cache.TryGetValue(keyword, out creator))
                return creator;

            creator = GetCreatorImpl(keyword);
            _cache[keyword] = creator;

            return creator;
        }

        #endregion

        #region - Inner Class -

        class ActionCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                // Exactly one argument is accepted; zero or two arguments give null.
                if (parameter.Expressions.Count() != 1)
                    return null;

                NumberModel number;
                // The argument must convert to an integer under ExpressionStyle.Both. Its value
                // and source location become the constant channel operand.
                if (StepCreatorUtil.TryConvertToInt(parameter.Expressions.First(), ExpressionStyle.Both, out number) == false)
                    return null;

                var step = new StepConditionalActionCh
                           {
                               Channel = new Operand(number.Value) {Location = number.Location}
                           };

                return step;
            }
            #endregion
        }

        class ChusedCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                if (parameter.Expressions.Count() != 1)
                    return null;

                NumberModel number;
                if (StepCreatorUtil.TryConvertToInt(parameter.Expressions.First(), ExpressionStyle.Both, out number) == false)
                    return null;

                var step = new StepConditionalChUsed
                {
                    Channel = new Operand(number.Value) { Location = number.Location }
                };

                return step;
            }
            #endregion
        }

        class DelayCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                if (parameter.Expressions.Count() != 1)
                    return null;

                NumberModel number;
                // Unlike ActionCreator and ChusedCreator, this conversion uses
                // ExpressionStyle.Number, and the value goes into Thread rather than Channel.
                if (StepCreatorUtil.TryConvertToInt(parameter.Expressions.First(), ExpressionStyle.Number, out number) == false)
                    return null;

                var step = new StepConditionalDelay
                           {
                               Thread = new Operand(number.Value) {Location = number.Location}
                           };

                return step;
            }
            #endregion
        }

        class PauseVCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                var exprs = parameter.Expressions.ToList();
                if (exprs.Count != 1)
                    return null;

                NumberModel number;
                if (StepCreatorUtil.TryConvertToInt(exprs[0], ExpressionStyle.Both, out number) == false)
                    return null;

                // The NumberModel itself is stored as the channel, not wrapped in an Operand as
                // ActionCreator does.
                var step = new StepConditionalPauseV
                {
                    Channel = number
                };

                return step;
            }
            #endregion
        }

        class VoiceCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                var exprs = parameter.Expressions.ToList();
                if (exprs.Count != 1)
                    return null;

                NumberModel number;
                if (StepCreatorUtil.TryConvertToInt(exprs[0], ExpressionStyle.Both, out number) == false)
                    return null;

                var step = new StepConditionalVoice
                {
                    Channel = number
                };

                return step;
            }
            #endregion
        }

        class PauseACreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                var step = new StepConditionalPauseA();
                var exprs = parameter.Expressions.ToList();
                if (exprs.Count != 1)
                    return null;

                // No integer conversion is made here: CreateOperand builds the channel from
                // whatever single expression is given.
                step.Channel = StepCreatorUtil.CreateOperand(exprs.First());

                return step;
            }
            #endregion
        }

        class PwmIoCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                var step = new StepConditionalPwmIO();
                // The count is taken after OfType keeps only primitive expressions, so
                // non-primitive arguments are not counted. The one primitive must hold a pin
                // token.
                var exprs = parameter.Expressions.OfType<PrimitiveExpression>();
                if (exprs.Count() != 1)
                    return null;

                var pinToken = exprs.First().InnerToken as PinToken;
                if (pinToken == null)
                    return null;

                // The pin operand is built from the token's Port and Feet values through
                // PinName.Get and keeps the token's location.
                step.Pin = new Operand(PinName.Get(pinToken.Port, pinToken.Feet)) {Location = pinToken.Location};

                return step;
            }
            #endregion
        }

        class PausePwmCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                var step = new StepConditionalPausePwm();
                // Same filtering and pin rule as PwmIoCreator; only the resulting step type
                // differs.
                var exprs = parameter.Expressions.OfType<PrimitiveExpression>();
                if (exprs.Count() != 1)
                    return null;

                var pinToken = exprs.First().InnerToken as PinToken;
                if (pinToken == null)
                    return null;

                step.Pin = new Operand(PinName.Get(pinToken.Port, pinToken.Feet)) { Location = pinToken.Location };

                return step;
            }
            #endregion
        }

        internal class IoExpExistsCreator : IMethodStepCreator
        {
            #region IMethodStepCreator Members

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                var step = new StepConditionalIoExpExists();
                var exprs = parameter.Expressions.OfType<PrimitiveExpression>();
                if (exprs.Count() != 1)
                    return null;

                // The single primitive argument must be a literal number token. An identifier
                // gives null, and the token's value becomes the ExpId operand.
                var numToken = exprs.First().InnerToken as NumberToken;
                if (numToken == null)
                    return null;

                step.ExpId = new Operand(numToken.Value) { Location = numToken.Location};

                return step;
            }
            #endregion
        }

        /// <summary>
        /// An implementation returns a step built from the command parameters, or null to reject
        /// them; createBareStep then calls BuildSubStep on a non-null result.
        /// </summary>
        interface IMethodStepCreator
        {
            StepConditionalBase Create(ICommandStepParameter parameter);
        }

        #endregion
    }
}
