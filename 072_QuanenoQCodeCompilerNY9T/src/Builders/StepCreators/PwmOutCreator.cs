/*
 * Chooses between two PWM output step builders according to the shapes of the arguments.
 * GetCreator tries PinCreator first, which expects a pin selector, a level and an optional time.
 * It falls back to AllPinCreator, which takes a list of levels or percentages with an optional
 * trailing time. Each call returns a new creator that carries the sMode flag. The chosen creator's
 * CreateStep assumes its own Check passed, and it reads arguments by position, using one
 * PlayParamVisitor per argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators {
    /// <summary>
    /// Acts only as a pattern: it builds no steps itself and hands back one of its nested creators,
    /// or null.
    /// </summary>
    internal class PwmOutCreator : IArgPattern {
        private bool sMode;
        public PwmOutCreator(bool sMode) {
            this.sMode = sMode;
        }

        /// <summary>
        /// These forms are only returned; what is actually accepted is decided by the two Check
        /// methods.
        /// </summary>
        public IEnumerable<string> AcceptFormats() {
            return new string[] {
                "pin, level [, time]",
                "@0101, 50%, 100ms"
            };
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter) {
            if(parameter == null) {
                return null;
            }
            // Order matters: an argument list that satisfies both checks is built as a single-pin
            // step.
            if(PinCreator.Check(parameter)) {
                return new PinCreator(sMode);
            } else if(AllPinCreator.Check(parameter)) {
                return new AllPinCreator(sMode);
            }
            return null;
        }

        /// <summary>
        /// Builds a StepSystemFunctionPWMOutAllPin that holds one value per argument, in source
        /// order.
        /// </summary>
        private class AllPinCreator : ICommandStepCreator {
            private bool sMode;
            public AllPinCreator(bool sMode) {
                this.sMode = sMode;
            }
            public static bool Check(ICommandStepParameter parameter) {
                var expressions = parameter.Expressions.ToArray();
                // Every argument except the last must be a number or a percentage, and the last
                // may also be a time. The list must hold at least one expression, because the last
                // one is read by index.
                for(int i = 0; i < expressions.Length - 1; i++) {
                    var item = expressions[i];
                    if(!ExpressionChecker.IsNumber(item) && !ExpressionChecker.IsPercent(item)) {
                        return false;
                    }
                }
                var last = expressions[expressions.Length - 1];
                if(
                    !ExpressionChecker.IsNumber(last) 
                    && !ExpressionChecker.IsPercent(last)
                    && !ExpressionChecker.IsTime(last)
                    ) {
                    return false;
                }
                return true;

            }
            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
                var expressions = node.Parameter.Expressions.ToArray();
                StepSystemFunctionPWMOutAllPin step = new StepSystemFunctionPWMOutAllPin();
                // Values are added in argument order, so "1, 50%, 2" adds LEVEL 1, PERCENT 50 and
                // LEVEL 2 in that sequence.
                for(int i = 0; i < expressions.Length - 1; i++) {
                    SetupArg(step, expressions[i]);
                }
                SetupLastArg(step, expressions[expressions.Length - 1]);
                step.SMode = sMode;
                return step;
            }
            private void SetupArg(StepSystemFunctionPWMOutAllPin step, IExpression expression) {
                PlayParamVisitor visitor = new PlayParamVisitor();
                expression.Accept(visitor);
                if(visitor.Percent != null) {
                    step.AddValue(PWMOutValueType.PERCENT, visitor.Percent.Value);
                } else if(visitor.Number != null) {
                    step.AddValue(PWMOutValueType.LEVEL, visitor.Number.Value);
                }
            }
            private void SetupLastArg(StepSystemFunctionPWMOutAllPin step, IExpression expression) {
                PlayParamVisitor visitor = new PlayParamVisitor();
                expression.Accept(visitor);
                // Percent is tested before number, as in SetupArg. A trailing time sets TimeInMs
                // instead of adding a value, so "1, 50%, 100ms" stores two values and a time.
                if(visitor.Percent != null) {
                    step.AddValue(PWMOutValueType.PERCENT, visitor.Percent.Value);
                } else if(visitor.Number != null) {
                    step.AddValue(PWMOutValueType.LEVEL, visitor.Number.Value);
                } else if(visitor.TimeInMs != null) {
                    step.TimeInMs = NY9TOperandConverter.Convert(
                        new Operand(visitor.TimeInMs.Value) { Location = visitor.TimeInMs.Location }
                    );
                }
            }

        }

        /// <summary>
        /// Builds a single-selector PWM output step from a pin selector, a level and an optional
        /// time.
        /// </summary>
        private class PinCreator : ICommandStepCreator {
            private bool sMode;
            public PinCreator(bool sMode) {
                this.sMode = sMode;
            }
            public static bool Check(ICommandStepParameter parameter) {
                IExpression[] parameters = parameter.Expressions.ToArray();
                // Only two or three arguments are accepted, and a third one must be a time.
                if(parameters.Length < 2 || parameters.Length > 3) {
                    return false;
                }
                if(!CheckArg1(parameters[0])) {
                    return false;
                }
                if(!CheckArg2(parameters[1])) {
                    return false;
                }
                if(parameters.Length == 3 && !CheckArg3(parameters[2])) {
                    return false;
                }
                return true;
            }
            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
                var parameters = node.Parameter.Expressions.ToArray();
                StepSystemFunctionPWMOut step = new StepSystemFunctionPWMOut();
                SetupArg1(step, parameters[0]);
                SetupArg2(step, parameters[1]);
                if(parameters.Length == 3) {
                    SetupArg3(step, parameters[2]);
                }
                // sMode comes from the constructor, not from the arguments, and is applied after
                // all argument fields are set.
                step.SMode = sMode;
                return step;
            }
            private static bool CheckArg1(IExpression expression) {
                return ExpressionChecker.IsBitEnable(expression)
                    || ExpressionChecker.IsRegTuple(expression)
                    || ExpressionChecker.IsDontCare(expression);
            }
            private static bool CheckArg2(IExpression expression) {
                return ExpressionChecker.IsNumber(expression)
                    || ExpressionChecker.IsRegTuple(expression)
                    || ExpressionChecker.IsPercent(expression);
            }
            private static bool CheckArg3(IExpression expression) {
                return ExpressionChecker.IsTime(expression);
            }


            private void SetupArg1(StepSystemFunctionPWMOut step, IExpression expression) {
                PlayParamVisitor visitor = new PlayParamVisitor();
                expression.Accept(visitor);
                // A bit-enable form expands into OutputList. Otherwise one identifier fills PinOpL
                // and two fill PinOpH then PinOpL; no identifiers, or any other count, leaves the
                // pin fields unset.
                if(visitor.BitEnable != null) {
                    step.OutputList.AddRange(Utility.ConvertPWMPinTypes(visitor.BitEnable.Text));
                } else {
                    if(visitor.IdPair == null || visitor.IdPair.Count == 0) {
                        return;
                    }
                    if(visitor.IdPair.Count == 1) {
                        step.PinOpL = NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(visitor.IdPair[0]));
                    } else if(visitor.IdPair.Count == 2) {
                        step.PinOpH = NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(visitor.IdPair[0]));
                        step.PinOpL = NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(visitor.IdPair[1]));
                    }
                }
            }
            private void SetupArg2(StepSystemFunctionPWMOut step, IExpression expression) {
                PlayParamVisitor visitor = new PlayParamVisitor();
                expression.Accept(visitor);
                // A number becomes Level and a percentage becomes Percent, each keeping its source
                // location. Register forms split like the pin argument: one identifier goes into
                // LevelOpL, and two go into LevelOpH and LevelOpL.
                if(visitor.Number != null) {
                    step.Level = NY9TOperandConverter.Convert(
                        new Operand(visitor.Number.Value) { Location = visitor.Number.Location }
                        );
                } else if(visitor.Percent != null) {
                    step.Percent = NY9TOperandConverter.Convert(
                        new Operand(visitor.Percent.Value) { Location = visitor.Percent.Location }
                        );
                } else if(visitor.IdPair != null) {
                    if(visitor.IdPair.Count == 1) {
                        step.LevelOpL = NY9TOperandConverter.Convert(
                            StepCreatorUtil.CreateRegOperand(visitor.IdPair[0]));
                    } else if(visitor.IdPair.Count == 2) {
                        step.LevelOpH = NY9TOperandConverter.Convert(
                            StepCreatorUtil.CreateRegOperand(visitor.IdPair[0]));
                        step.LevelOpL = NY9TOperandConverter.Convert(
                            StepCreatorUtil.CreateRegOperand(visitor.IdPair[1]));
                    }
                }
            }
            private void SetupArg3(StepSystemFunctionPWMOut step, IExpression expression) {
                // Takes the first time token anywhere under the argument and rounds its
                // milliseconds half away from zero, so 12.5ms becomes 13. With no time token,
                // TimeInMs stays unset.
                var lastToken = expression.Descendant().OfType<ITimeToken>().FirstOrDefault();
                if(lastToken != null) {
                    step.TimeInMs = NY9TOperandConverter.Convert(new Operand((int)Math.Round(lastToken.TimeInMs, MidpointRounding.AwayFromZero)) {
                        Location = lastToken.Location
                    });
                }
            }

        }
    }
}
