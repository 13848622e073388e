/*
 * Validates and builds a PWM play step from two or three arguments: a pin selector, a label or
 * register target, and an optional extension. GetCreator checks the argument count and the shape
 * of each argument through ExpressionChecker, and returns this instance on success or null
 * otherwise. CreateStep indexes the first two arguments directly, so it depends on that check
 * having passed. It converts each argument with a fresh PlayParamVisitor whose captured fields
 * decide the operand form. The sMode flag given to the constructor is copied onto every step.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators {
    internal class PlayPWMCreator : IArgPattern, ICommandStepCreator {
        private bool sMode;
        public PlayPWMCreator(bool sMode) {
            this.sMode = sMode;
        }
        /// <summary>
        /// These forms are only returned; acceptance is decided by GetCreator and the Check
        /// methods, so the two must be kept in step by hand.
        /// </summary>
        public IEnumerable<string> AcceptFormats() {
            return new string[] {
                "@0101 | reg, reg[:reg], number | id | X",
                "@0101 | reg, reg[:reg]"
            };
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            IExpression[] parameters = node.Parameter.Expressions.ToArray();
            StepSystemFunctionPlayPWM step = new StepSystemFunctionPlayPWM() {
                SMode = sMode,
            };
            step.Pin = GetArg1(parameters[0]);
            step.Label = GetArg2(parameters[1]);
            // The third argument is optional; without it Extension keeps its default.
            if(parameters.Length == 3) {
                step.Extension = GetArg3(parameters[2]);
            }
            return step;
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter) {
            if(parameter == null) {
                return null;
            }
            var arguments = parameter.Expressions.ToArray();
            // Fewer than two or more than three arguments are rejected, which matches the single
            // optional slot that CreateStep reads.
            if(arguments.Length < 2 || arguments.Length > 3) {
                return null;
            }
            if(!CheckArg1(arguments[0])) {
                return null;
            }
            if(!CheckArg2(arguments[1])) {
                return null;
            }
            if(arguments.Length == 3 && !CheckArg3(arguments[2])) {
                return null;
            }
            return this;
        }

        private bool CheckArg1(IExpression expression) {
            return ExpressionChecker.IsBitEnable(expression)
                || ExpressionChecker.IsRegTuple(expression)
                || ExpressionChecker.IsDontCare(expression);
        }
        private bool CheckArg2(IExpression expression) {
            return ExpressionChecker.IsAlias(expression)
                || ExpressionChecker.IsRegTuple(expression);
        }
        private bool CheckArg3(IExpression expression) {
            return ExpressionChecker.IsNumber(expression)
                || ExpressionChecker.IsReg(expression)
                || ExpressionChecker.IsDontCare(expression);
        }
        private NY9TOperand GetArg1(IExpression expression) {
            PlayParamVisitor visitor = new PlayParamVisitor();
            expression.Accept(visitor);
            // Branch order sets priority: a bit-enable form wins over a don't-care, which wins
            // over register identifiers. One identifier becomes a register operand, two become an
            // identifier set of their original text, and any other count yields null.
            if(visitor.BitEnable != null) {
                return NY9TOperand.AsPwmPxEn(visitor.BitEnable.Text);
            }else if(visitor.DontCare != null && visitor.DontCare.Value) {
                return NY9TOperand.DONT_CARE;
            } else if(visitor.IdPair == null) {
                return null;
            }else if(visitor.IdPair.Count == 1) {
                return NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(visitor.IdPair[0]));
            } else if(visitor.IdPair.Count == 2) {
                return NY9TOperand.AsIdentifierSet(new string[] { visitor.IdPair[0].OriginalText, visitor.IdPair[1].OriginalText });
            }
            return null;
        }
        private NY9TOperand GetArg2(IExpression expression) {
            PlayParamVisitor visitor = new PlayParamVisitor();
            expression.Accept(visitor);
            // A captured name becomes a label operand before any register form is considered.
            if(visitor.Name != null) {
                return NY9TOperand.AsLabel(visitor.Name.Text);
            }
            var ids = visitor.IdPair;
            if(ids == null) {
                return null;
            } else if(ids.Count == 1) {
                return NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(ids[0]));
            } else if(ids.Count == 2) {
                return NY9TOperand.AsIdentifierSet(new string[] { ids[0].OriginalText, ids[1].OriginalText });
            } else if(ids.Count == 3) {
                return NY9TOperand.AsIdentifierSet(new string[] { ids[0].OriginalText, ids[1].OriginalText, ids[2].OriginalText });
            } else if(ids.Count >= 4) {
                return NY9TOperand.AsIdentifierSet(new string[] { ids[0].OriginalText, ids[1].OriginalText, ids[2].OriginalText, ids[3].OriginalText });
            }
            return null;
        }
        private NY9TOperand GetArg3(IExpression expression) {
            PlayParamVisitor visitor = new PlayParamVisitor();
            expression.Accept(visitor);
            // A single register is tried first. A don't-care comes next and becomes a zero-valued
            // operand typed DONT_CARE that keeps its source location. A plain number is tried
            // last.
            if(visitor.IdPair != null && visitor.IdPair.Count == 1) {
                return NY9TOperandConverter.Convert(StepCreatorUtil.CreateRegOperand(visitor.IdPair[0]));
            }else if(visitor.DontCare != null && visitor.DontCare.Value) {
                return new NY9TOperand(0) { NY9TType = NY9TSymbolType.DONT_CARE, Location = visitor.DontCare.Location };
            } else if(visitor.Number != null) {
                return new NY9TOperand(visitor.Number.Value) { Location = visitor.Number.Location };
            }
            return null;
        }

    }
}
