/*
 * Validates and builds a PWM control step from exactly two arguments: an output selector and an
 * extension value. GetCreator checks the count and the shape of each argument and returns this
 * instance. CreateStep then indexes both arguments without further checks. The first argument
 * fills either OutputList or the OutputOpH/OutputOpL register pair, and the second fills
 * ExtensionOp.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators {
    internal class PwmCtrlCreator : IArgPattern, ICommandStepCreator {
        public IEnumerable<string> AcceptFormats() {
            return new string[] {
                "@0101, number | id | X", 
                "register, number | id | X",
                "X, X"
            };
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            StepSystemFunctionPwmCtrl step = new StepSystemFunctionPwmCtrl();
            IExpression[] parameters = node.Parameter.Expressions.ToArray();
            SetupArg1(step, parameters[0]);
            SetupArg2(step, parameters[1]);
            return step;
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter) {
            if(parameter == null) {
                return null;
            }
            IExpression[] parameters = parameter.Expressions.ToArray();
            // Any count other than two is rejected, since CreateStep reads parameters[0] and
            // parameters[1] unconditionally.
            if(parameters.Length != 2) {
                return null;
            }
            if(!CheckArg1(parameters[0])) {
                return null;
            }
            if(!CheckArg2(parameters[1])) {
                return null;
            }
            return this;
        }
        private bool CheckArg1(IExpression expression) {
            return ExpressionChecker.IsRegTuple(expression)
                || ExpressionChecker.IsBitEnable(expression)
                || ExpressionChecker.IsDontCare(expression);
        }
        private bool CheckArg2(IExpression expression) {
            return ExpressionChecker.IsNumber(expression)
                || ExpressionChecker.IsReg(expression)
                || ExpressionChecker.IsDontCare(expression);
        }
        private void SetupArg1(StepSystemFunctionPwmCtrl step, IExpression expression) {
            PlayParamVisitor visitor = new PlayParamVisitor();
            expression.Accept(visitor);
            // A bit-enable form expands through Utility.ConvertPWMPinTypes into the output list
            // and skips the register fields. An argument that yields neither bit-enable text nor
            // identifiers leaves the step unchanged.
            if(visitor.BitEnable != null) {
                step.OutputList.AddRange(Utility.ConvertPWMPinTypes(visitor.BitEnable.Text));
                return;
            }
            if(visitor.IdPair != null && visitor.IdPair.Count > 0) {
                // One identifier fills only the low operand. With two, the first goes to OutputOpH
                // and the second to OutputOpL, and any further identifiers are ignored.
                if(visitor.IdPair.Count == 1) {
                    step.OutputOpL = NY9TOperandConverter.Convert(
                        StepCreatorUtil.CreateRegOperand(visitor.IdPair[0])
                        );
                    return;
                }
                step.OutputOpH = NY9TOperandConverter.Convert(
                    StepCreatorUtil.CreateRegOperand(visitor.IdPair[0])
                    );
                step.OutputOpL = NY9TOperandConverter.Convert(
                    StepCreatorUtil.CreateRegOperand(visitor.IdPair[1])
                    );
            }
        }
        private void SetupArg2(StepSystemFunctionPwmCtrl step, IExpression expression) {
            // Only a primitive number or identifier token sets ExtensionOp, and both go through
            // the same CreateOperand conversion; any other expression leaves ExtensionOp unset.
            IElement element = (expression as PrimitiveExpression)?.InnerToken;
            if(element is NumberToken) {
                step.ExtensionOp = NY9TOperandConverter.Convert(
                    StepCreatorUtil.CreateOperand(expression)
                    );
                return;
            }
            if(element is IdentifierToken) {
                step.ExtensionOp = NY9TOperandConverter.Convert(
                    StepCreatorUtil.CreateOperand(expression)
                    );
                return;
            }
        }
    }
}
