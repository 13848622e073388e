/*
 * Builds a serial transmit step from an optional mode keyword followed by a value. GetCreator
 * accepts one argument, which is the value alone, or two arguments, a mode and then a value, and
 * returns this instance. CreateStep splits the arguments the same way. A value that resolves to a
 * register operand yields a register step, and anything else yields a data step built from a
 * number. Without a mode, Mode holds the sentinel (SerialControlMode)(-1), which is also what
 * GetScMode returns for an unrecognized keyword.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;
using Quaneno.QCode.Syntax;
using System.Linq;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.StepCreators {
    internal class ScTxCreator : IArgPattern, ICommandStepCreator {
        public IEnumerable<string> AcceptFormats() {
            return new string[] { "number | reg:reg", "auto | ny3 | spi_like | ir_trigger, number | reg:reg" };
        }

        public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            var parameters = node.Parameter.Expressions.ToArray();
            IExpression arg2;
            SerialControlMode scMode = (SerialControlMode)(-1);
            // A single argument means there is no mode keyword, so the sentinel mode is kept.
            if (parameters.Length == 1) {
                arg2 = parameters[0];
            } else {
                scMode = GetScMode(parameters[0]);
                arg2 = parameters[1];
            }
            // The register form is tried first. An identifier or a register tuple makes a register
            // step, while a plain number falls through to a data step located at the whole
            // argument.
            var operand = GetRegOperand(arg2);
            if(operand != null) {
                return new StepSystemFunctionScTxRegister() {
                    Registers = operand,
                    Mode = scMode
                };
            }
            else {
                var op = NY9TOperandConverter.Convert(new Operand(GetNumberOperand(arg2)) { Location = arg2.Location });
                return new StepSystemFunctionScTxData() {
                    Value = op,
                    Mode = scMode
                };
            }
        }

        public ICommandStepCreator GetCreator(ICommandStepParameter parameter) {
            if(parameter == null) {
                return null;
            }
            var arguments = parameter.Expressions.ToArray();
            if(arguments.Length == 1) {
                if(CheckValueArg(arguments[0])) {
                    return this;
                }
                return null;
            }
            else if(arguments.Length == 2) {
                if(CheckScModeArg(arguments[0]) && CheckValueArg(arguments[1])) {
                    return this;
                }
                return null;
            }
            // Any other argument count is rejected.
            return null;
        }

        private bool CheckScModeArg(IExpression expression) {
            return GetScMode(expression) != (SerialControlMode)(-1);
        }
        private bool CheckValueArg(IExpression expression) {
            var element = (expression as PrimitiveExpression)?.InnerToken;
            // The value is accepted as an identifier or number token inside a primitive
            // expression, or as a register tuple.
            if(element is IdentifierToken || element is NumberToken) {
                return true;
            } else if(expression is RegTupleExpression) {
                return true;
            }
            return false;
        }
        private int GetNumberOperand(IExpression expression) {
            var element = (expression as PrimitiveExpression)?.InnerToken;
            if(element is NumberToken) {
                return (element as NumberToken).Value;
            }
            // -1 marks a value that is not a number token; CreateStep only reaches this for values
            // that did not resolve to a register operand.
            return -1;
        }
        private NY9TOperand GetRegOperand(IExpression expression) {
            var element = (expression as PrimitiveExpression)?.InnerToken;
            if(element is IdentifierToken) {
                return NY9TOperandConverter.Convert(StepCreatorUtil.CreateOperand(expression));
            }else if(expression is RegTupleExpression) {
                // The operand starts from the first primitive child's text and adds each later
                // child as another identifier, so "a:b" gives an operand a with b added. A tuple
                // with no primitive children returns null, which sends CreateStep to a data step
                // with value -1.
                var children = expression.Children.OfType<PrimitiveExpression>().ToArray();
                if(children.Length == 0) {
                    return null;
                }
                var operand = new NY9TOperand(children[0].InnerToken.ToString());
                for(int i = 1; i < children.Length; i++) {
                    operand.AddIdentifier(children[i].InnerToken.ToString());
                }
                operand.Location = expression.Location;
                return operand;
            }
            return null;
        }

        private SerialControlMode GetScMode(IExpression expression) {
            var expr = expression as PrimitiveExpression;
            if(expr == null) {
                return (SerialControlMode)(-1);
            }
            var reservedToken = expr.InnerToken as IKeywordToken;
            if(reservedToken == null) {
                return (SerialControlMode)(-1);
            }
            // The keyword match ignores case through ToLower. Only auto, ir_trigger, spi_like and
            // ny3 map to modes; any other keyword, or a token that is not a keyword, gives the
            // sentinel.
            string keyword = reservedToken.OriginalText.ToLower();
            if(keyword == "auto") {
                return SerialControlMode.Auto;
            } else if(keyword == "ir_trigger") {
                return SerialControlMode.IrTrigger;
            } else if(keyword == "spi_like") {
                return SerialControlMode.SPI;
            } else if(keyword == "ny3") {
                return SerialControlMode.NY3;
            }
            return (SerialControlMode)(-1);
        }

    }
}
