/*
 * Creates conditional steps for reserved-word calls that take exactly one numeric argument, and
 * also accepts such a call wrapped in a logical NOT. TryCreate picks the expression shape, and
 * createBareStep checks the call and looks up a per-keyword creator. That creator converts the
 * single argument to a NumberModel and wraps it in the matching step as a Thread or Channel
 * operand. Creators are built lazily and kept in _cache, so each keyword goes through the switch
 * at most once per instance. For a negated call, the finished step has its true and false sides
 * swapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders.ConditionalStepCreators
{
    internal class MethodCreator : ConditionalStepCreatorBase
    {
        /// <summary>
        /// Holds the creator chosen for each keyword, including null for keywords with no creator,
        /// so unsupported keywords are also looked up only once.
        /// </summary>
        private readonly Dictionary<ReservedWordId, IMethodStepCreator> _cache = new Dictionary<ReservedWordId, IMethodStepCreator>();

        public MethodCreator(PathStepBuilder stepBuilder)
            : base(stepBuilder) {
        }

        public override bool TryCreate(IConditionalStep node, out IQCodeStep step)
        {
            IExpression expr = node.Expression;

            //メソッドコールだった場合

            if (expr is MethodInvokeExpression) { 
                step = createBareStep(expr as MethodInvokeExpression, node);
                return step != null;
            } else
            //一項演算で否定演算子がついてた場合
            if (expr is UnaryOperatorExpression) {
                // Negation is accepted only as B_NOT applied directly to a method call. Any other
                // unary operator or operand returns false with step null.
                step = null;
                UnaryOperatorExpression opExpr = expr as UnaryOperatorExpression;

                //否定演算以外ならNG
                if (opExpr.Id != OperatorId.B_NOT) return false;

                //中身がメソッドコールじゃないならNG
                if (!(opExpr.Expression is MethodInvokeExpression)) return false;

                StepConditionalBase innerStep = createBareStep(opExpr.Expression as MethodInvokeExpression, node);
                if (innerStep == null) return false;

                //truepath<->falsepathを反転
                NameModel tp = innerStep.TruePath;
                NameModel fp = innerStep.FalsePath;

                // The swap acts on whatever BuildSubStep stored in the bare step, so the branch
                // for a true call result becomes the false branch.
                innerStep.TruePath = fp;
                innerStep.FalsePath = tp;


                //true<->falseを反転
                var ts = innerStep.TrueSteps;
                var fs = innerStep.FalseSteps;

                innerStep.TrueSteps = fs;
                innerStep.FalseSteps = ts;

                //NOPを置かないといけない可能性が...
                if (innerStep.TruePath == null && innerStep.TrueSteps == null) {
                    // Example: a bare step with TruePath A, no TrueSteps, FalsePath null and no
                    // FalseSteps has both true-side members null after the swap, so an empty
                    // StepSetMacro is added as the true-path step.
                    innerStep.AddTruePathStep(new StepSetMacro() { });
                }

                step = innerStep;

                //作った奴を返却
                return true;
            }

            // Any expression that is neither a method call nor a negated one ends here with step
            // null.
            step = null;
            return false;
        }

        /// <summary>
        /// Requires a command with a parameter list, unlike ReservedCreator, which takes only
        /// parameterless calls. The command's first child must be a ReservedWordToken that has a
        /// registered creator. BuildSubStep runs on the bare step before it is returned, so the
        /// negation in TryCreate works on the completed paths.
        /// </summary>
        private StepConditionalBase createBareStep(MethodInvokeExpression expr, IConditionalStep node) {
            if (expr.Command == null) return null;
            if (expr.Command.Parameter == null) return null;

            ReservedWordToken key = expr.Command.Children.FirstOrDefault() as ReservedWordToken;
            if (key == null) return null;

            IMethodStepCreator cr = GetCreator(key.Id);
            if (cr == null) return null;

            StepConditionalBase bare = cr.Create(expr.Command.Parameter);
            if (bare == null) return null;

            BuildSubStep(node, bare);

            return bare;
        }

        private interface IMethodStepCreator
        {
            StepConditionalBase Create(ICommandStepParameter parameter);
        }


        /// <summary>
        /// Base for all one-argument creators. style is the ExpressionStyle handed to
        /// StepCreatorUtil.TryConvertToInt, and each subclass fixes it to FIELD8 or FIELD16.
        /// </summary>
        private abstract class NumArgCreator : IMethodStepCreator
        {
            private ExpressionStyle style;

            public NumArgCreator(ExpressionStyle style) {
                this.style = style;
            }

            public StepConditionalBase Create(ICommandStepParameter parameter)
            {
                // Zero arguments or two or more arguments give null, not a step.
                if (parameter.Expressions.Count() != 1) return null;

                NumberModel number;

                //数値化できなかったらNG
                if (!StepCreatorUtil.TryConvertToInt(parameter.Expressions.First(), style, out number)) return null;

                // A value that cannot be converted under this creator's style has already returned
                // null above. Otherwise the number, with its location, goes to the subclass.
                return CreateStepInstance(number);
            }

            protected abstract StepConditionalBase CreateStepInstance(NumberModel num);
        }



        private IMethodStepCreator GetCreator(ReservedWordId keyword)
        {
            IMethodStepCreator creator ;
            if(_cache.TryGetValue(keyword , out creator)) return creator ;

            creator = GetCreatorImpl(keyword) ;

            _cache[keyword] = creator ;
            return creator ;
        }

        /// <summary>
        /// KW_DELAY and KW_DELAY_F707 both get a DelayCreator, so both produce
        /// StepConditionalDelay. Any keyword not listed returns null, which makes createBareStep
        /// return null.
        /// </summary>
        private static IMethodStepCreator GetCreatorImpl(ReservedWordId keyword)
        {
            switch (keyword)
            {
            case ReservedWordId.KW_DELAY:
                return new DelayCreator();
            case ReservedWordId.KW_HOLD_PWM:
                return new HoldPwmCreator();
            case ReservedWordId.KW_PAUSE:
                return new PauseCreator();
            case ReservedWordId.KW_PAUSE_PWM:
                return new PausePwmCreator();
            case ReservedWordId.KW_PAUSEA:
                return new PauseACreator();
            case ReservedWordId.KW_PAUSED:
                return new PauseDCreator();
            case ReservedWordId.KW_ACTIONCH:
                return new ActionCreator();
            case ReservedWordId.KW_DELAY_F707:
                return new DelayCreator();
            case ReservedWordId.KW_PWMIO:
                return new PwmioCreator();
            default:
                return null;
            }
        }

        private class DelayCreator : NumArgCreator
        {
            public DelayCreator()
                : base(ExpressionStyle.FIELD8) { }

            /// <summary>
            /// Each CreateStepInstance wraps num.Value in an Operand that keeps the number's
            /// location, then passes it through NY9TOperandConverter.
            /// </summary>
            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalDelay
                {
                    Thread = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

        private class HoldPwmCreator : NumArgCreator
        {
            public HoldPwmCreator()
                : base(ExpressionStyle.FIELD8) { }

            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalHoldPwm
                {
                    Thread = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

        private class PauseCreator : NumArgCreator
        {
            public PauseCreator()
                : base(ExpressionStyle.FIELD8) { }

            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalPause
                {
                    Thread = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

        private class PausePwmCreator : NumArgCreator
        {
            public PausePwmCreator()
                : base(ExpressionStyle.FIELD8) { }

            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalPausePwm
                {
                    Thread = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

        /// <summary>
        /// PauseA and ActionCh parse the argument as FIELD16 and store it in Channel, whereas the
        /// FIELD8 creators store it in Thread.
        /// </summary>
        private class PauseACreator : NumArgCreator
        {
            public PauseACreator()
                : base(ExpressionStyle.FIELD16) { }

            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalPauseA
                {
                    Channel = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

        private class PauseDCreator : NumArgCreator
        {
            public PauseDCreator()
                : base(ExpressionStyle.FIELD8) { }

            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalPauseD
                {
                    Thread = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

        private class ActionCreator : NumArgCreator
        {
            public ActionCreator()
                : base(ExpressionStyle.FIELD16) { }

            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalActionCh
                {
                    Channel = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

        /// <summary>
        /// PwmIo parses with FIELD16 but stores the operand in Thread.
        /// </summary>
        private class PwmioCreator : NumArgCreator
        {
            public PwmioCreator()
                : base(ExpressionStyle.FIELD16) { }

            protected override StepConditionalBase CreateStepInstance(NumberModel num)
            {
                return new StepConditionalPwmIo
                {
                    Thread = NY9TOperandConverter.Convert(new Operand(num.Value) { Location = num.Location }),
                };
            }
        }

    }
}
