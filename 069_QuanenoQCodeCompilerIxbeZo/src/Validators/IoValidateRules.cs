/*
 * Holds IO validation rules for a setting, plus helpers that find where a pin appears in the
 * source. The helpers walk the syntax nodes of a statement. When the node shapes do not match,
 * they return Location.NO_LOCATION, so an error can still be reported without a precise place.
 * Each rule class implements IIoValidatorRule.Apply. It reads the setting's pins and matrix pin
 * pairs and adds errors to the collector. The rules cover an empty matrix, GND used as a matrix
 * input, and pins that the chip's mask ROM does not have.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.IxbeZo;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Syntax;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators {
	internal static class IoValidateRuleHelper  {
		public static ITextLocation FindPinLocationOfPinStatement(
			IxbeZoIoSetting ioSetting, PinName pin) {
			// The statement type is chosen from the pin. The statement is expected to be an
			// assignment whose first PinToken child marks the pin.
			var statementType = NY6IoStatementTypeUtil.GetIoStatementType(pin);
			var pinStatement = ioSetting.GetStatementNodes(statementType) as ExpressionAssignStatement;
			if(pinStatement == null) {
				return Location.NO_LOCATION;
			}

			var pinToken = pinStatement.Children.OfType<PinToken>().FirstOrDefault();
			if(pinToken == null) {
				return Location.NO_LOCATION;
			}

			return pinToken.Location;
		}

		public static ITextLocation FindPinLocationOfPhResistorStatement(
			IxbeZoIoSetting setting, PinName pin) {
			// The resistor statement must be an assignment with an array on its right side.
			// Otherwise there is nothing to search.
			var pinStatement = setting.GetStatementNodes(IxbeZoIoStatementType.IO_RESISTOR) as ExpressionAssignStatement;
			var arrayExp = pinStatement != null ? pinStatement.Expression as ArrayExpression : null;
			if(pinStatement == null || arrayExp == null) {
				return Location.NO_LOCATION;
			}

			foreach(var item in arrayExp.Expressions) {
				var primitiveExp = item.Children.OfType<PrimitiveExpression>().FirstOrDefault();
				if(primitiveExp != null) {
					var token = primitiveExp.InnerToken as PinToken;
					// Returns the first array element whose pin token matches both port and feet.
					if(token != null && token.Port == pin.Port && token.Feet == pin.Feet) {
						return token.Location;
					}
				}
			}

			return Location.NO_LOCATION;
		}

		public static ITextLocation FindPinLocationOfMatrixStatement(
			IxbeZoIoSetting setting, PinName pin) {
			var pinStatement = setting.GetStatementNodes(IxbeZoIoStatementType.IO_MATRIX) as ExpressionAssignStatement;
			if(pinStatement == null) {
				return Location.NO_LOCATION;
			}

			// Uses the first binary operator child and collects the primitive elements of each
			// array operand, so pins on both sides are searched.
			var nodes = pinStatement.Children.OfType<BinaryOperatorExpression>().FirstOrDefault();
			if(nodes == null) {
				return Location.NO_LOCATION;
			}
			var expressions = nodes.Expressions.OfType<ArrayExpression>()
							.SelectMany(o => o.Expressions.OfType<PrimitiveExpression>());
			foreach(var item in expressions) {
				// VDD and GND are written as matrix reserved words rather than pin tokens, so they
				// are matched by reserved word id instead.
				if(pin == PinName.VDD || pin == PinName.GND) {
					if(item.InnerToken is ReservedWordToken) {
						ReservedWordToken reservedIdToken = item.InnerToken as ReservedWordToken;
						if(pin == PinName.VDD && reservedIdToken.Id == ReservedWordId.IO_MATRIX_VDD) {
							return reservedIdToken.Location;
						} else if((pin == PinName.GND && reservedIdToken.Id == ReservedWordId.IO_MATRIX_GND)) {
							return reservedIdToken.Location;
						}
					}
				} else if(item.InnerToken is PinToken) {
					PinToken token = item.InnerToken as PinToken;
					if(token.Port == pin.Port && token.Feet == pin.Feet) {
						return token.Location;
					}
				}
			}

			return Location.NO_LOCATION;
		}

		public static ITextLocation FindReservedIdLocationOfPinStatement(
			IxbeZoIoSetting ioSetting, PinName pin, ReservedWordId reservedId) {
			var statementType = NY6IoStatementTypeUtil.GetIoStatementType(pin);
			var pinStatement = ioSetting.GetStatementNodes(statementType) as INode;
			if(pinStatement == null) {
				return Location.NO_LOCATION;
			}

			// Searches the primitive operands of the binary expressions inside the statement's
			// first array and returns the first reserved word with the wanted id.
			var arrayExp = pinStatement.Children.OfType<ArrayExpression>().FirstOrDefault();
			if(arrayExp == null) {
				return Location.NO_LOCATION;
			}

			var iter = arrayExp.Expressions.OfType<BinaryOperatorExpression>()
						.SelectMany(o => o.Children.OfType<PrimitiveExpression>());
			foreach(var item in iter) {
				var token = item.InnerToken as ReservedWordToken;
				if(token != null && token.Id == reservedId) {
					return token.Location;
				}
			}

			return Location.NO_LOCATION;
		}
	}

	internal class EmptyMatrixValidatorRule : IIoValidatorRule {
		public void Apply(IxbeZoIoSetting setting, IErrorCollect ec, IServiceProvider provider) {
			// Applies only when a matrix statement exists. A matrix with zero pin pairs gets
			// QC2029 at the statement.
			var pinStatement = setting.GetStatementNodes(IxbeZoIoStatementType.IO_MATRIX);
			if(pinStatement == null) {
				return;
			}

			int pinCount = setting.MatrixPins.Count();
			if(pinCount == 0) {
				ec.Add(pinStatement.Location, QCodeErrorId.QC2029);
			}
		}
	}

	internal class MatrixInputPinsValidateRule : IIoValidatorRule {
		public void Apply(IxbeZoIoSetting setting, IErrorCollect ec, IServiceProvider provider) {
			// Reports only when some pair's second pin is GND, and reports a single error however
			// many pairs do so.
			if(setting.MatrixPins.Any(o => o.Item2 == PinName.GND) == false) {
				return;
			}

			ITextLocation pinLocation = Location.NO_LOCATION;
			var pinStatement = setting.GetStatementNodes(IxbeZoIoStatementType.IO_MATRIX) as ExpressionAssignStatement;
			if(pinStatement != null) {
				var nodes = pinStatement.Expression as BinaryOperatorExpression;
				if(nodes != null) {
					// The location comes from an IO_MATRIX_GND word in the first array operand. If
					// several appear, the last one found wins. If none is found, the location
					// stays NO_LOCATION.
					var arrayExp = nodes.Expressions.OfType<ArrayExpression>().First();
					if(arrayExp != null) {
						var expressions = arrayExp.Expressions.OfType<PrimitiveExpression>();
						foreach(var expression in expressions) {
							if(expression.InnerToken is ReservedWordToken) {
								var token = expression.InnerToken as ReservedWordToken;
								if(token.Id == ReservedWordId.IO_MATRIX_GND) {
									pinLocation = token.Location;
								}
							}
						}
					}
				}
			}

			ec.Add(pinLocation, QCodeErrorId.QC2363, PinName.GND, "matrix input");
		}
	}

	internal class NotExistPinValidateRule : IIoValidatorRule {
		public void Apply(IxbeZoIoSetting setting, IErrorCollect ec, IServiceProvider provider) {
			var coreService = provider.GetService<IOptionService>();
			// The whole rule is skipped when the option service body is not a mask ROM, since
			// there is no pin list to compare against.
			if(!(coreService.Body is IMicronMaskRom)) {
				return;
			}

			var maskRom = coreService.Body as IMicronMaskRom;
			// Checks the first pin of each setting against the mask ROM by port and feet, and
			// marks it at the pin statement.
			foreach(var item in setting.Settings) {
				PinName pin = item.Item1;
				if(maskRom.Pins.Any(o => o.Port == pin.Port && o.Feet == pin.Feet) == false) {
					var location = IoValidateRuleHelper.FindPinLocationOfPinStatement(setting, pin);
					ec.Add(location, QCodeErrorId.QC2378, pin);
				}
			}

			// MATRIX
			foreach(var item in setting.MatrixPins.Select(o => o.Item2).Distinct()) {
				if(item == PinName.GND) {
					continue;
				}

				if(item == PinName.VDD) {
					var location = IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, item);
					ec.Add(location, QCodeErrorId.QC2378, item);
				} else if(maskRom.Pins.Any(o => o.Port == item.Port && o.Feet == item.Feet) == false) {
					var location = IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, item);
					ec.Add(location, QCodeErrorId.QC2378, item);
				}
			}

			// Same check for the first pin of each matrix pair.
			foreach(var item in setting.MatrixPins.Select(o => o.Item1).Distinct()) {
				if(item == PinName.GND) {
					continue;
				}

				if(item == PinName.VDD) {
					var location = IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, item);
					ec.Add(location, QCodeErrorId.QC2378, item);
				} else if(maskRom.Pins.Any(o => o.Port == item.Port && o.Feet == item.Feet) == false) {
					var location = IoValidateRuleHelper.FindPinLocationOfMatrixStatement(setting, item);
					ec.Add(location, QCodeErrorId.QC2378, item);
				}
			}
		}
	}
}
