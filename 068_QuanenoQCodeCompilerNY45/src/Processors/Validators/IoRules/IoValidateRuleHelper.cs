/*
 * Static lookups that turn a pin or reserved word back into its source position, so validators can
 * place errors on the exact token. Each one fetches a statement from the I/O setting and walks its
 * syntax children for a matching PinToken or ReservedWordToken. It then returns that token's
 * location. When the statement, the expected expression shape or the token is absent, it returns
 * Location.NO_LOCATION, and callers compare against that value to decide whether to report.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax;
using System.Linq;
using INode = Quaneno.QCode.Syntax.INode;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules {
    static class IoValidateRuleHelper {
        public static ITextLocation FindPinLocationOfPinStatement(NY45IoSetting ioSetting, PinName pin) {
            // The statement type is derived from the pin itself, so each pin maps to its own pin
            // statement; the first PinToken among the statement's direct children is taken as the
            // pin's location.
            var node = ioSetting.GetStatementNodes(NY45IoStatementTypeUtil.GetIoStatementType(pin)) as ExpressionAssignStatement;
            if (node == null) {
                return Location.NO_LOCATION;
            }

            var laPin = node.Children.OfType<PinToken>().FirstOrDefault();
            if (laPin == null) {
                return Location.NO_LOCATION;
            }
            return laPin.Location;
        }

        public static ITextLocation FindPinLocationOfPhResistorStatement(NY45IoSetting setting, PinName pin) {
            var phr = setting.GetStatementNodes(NY45IoStatementType.IO_INPUT_RESISTOR) as ExpressionAssignStatement;
            // Only an array right-hand side is searched; a single value yields NO_LOCATION.
            var rvalue = phr == null ? null : phr.Expression as ArrayExpression;
            if (phr == null || rvalue == null) {
                return Location.NO_LOCATION;
            }

            foreach(var expr in rvalue.Expressions) {
                var p = expr.Children.OfType<PinToken>().FirstOrDefault();
                if (p == null) {
                    continue;
                }

                // The token and the requested pin are different types, so they are compared by
                // port and feet.
                if (p.Port == pin.Port && p.Feet == pin.Feet) {
                    return p.Location;
                }
            }

            return Location.NO_LOCATION;
        }

        public static ITextLocation FindPinLocationOfMatrixStatement(NY45IoSetting setting, PinName pin) {
            var node = setting.GetStatementNodes(NY45IoStatementType.IO_MATRIX) as ExpressionAssignStatement;
            if (node == null) {
                return Location.NO_LOCATION;
            }

            // The matrix right-hand side is expected as a binary operator expression whose
            // operands are arrays; the first such expression among the direct children is used.
            BinaryOperatorExpression expr = node.Children.OfType<BinaryOperatorExpression>().FirstOrDefault();

            if (expr == null) {
                return Location.NO_LOCATION;
            }

            // Flattens every array operand into its primitive elements, so a pin is found on
            // either side of the operator, and the first match wins.
            foreach(var pe in expr.Expressions.OfType<ArrayExpression>().SelectMany(o => o.Expressions.OfType<PrimitiveExpression>())) {
                // case: it is gnd or vdd
                if (pin == PinName.GND || pin == PinName.VDD) {
                    // GND and VDD are written as reserved words, not pin tokens, so for them only
                    // ReservedWordToken elements with the matching id count and pin tokens are
                    // skipped.
                    if (!(pe.InnerToken is ReservedWordToken)) {
                        continue;
                    }

                    var rt = pe.InnerToken as ReservedWordToken;
                    if (pin == PinName.VDD && rt.Id == ReservedWordId.VDD) {
                        return rt.Location;
                    }
                    else if (pin == PinName.GND && rt.Id == ReservedWordId.GND) {
                        return rt.Location;
                    }
                    continue;
                }

                if (pe.InnerToken is PinToken) {
                    var pt = pe.InnerToken as PinToken;
                    if (pt.Port == pin.Port && pt.Feet == pin.Feet) {
                        return pt.Location;
                    }
                }

            }

            return Location.NO_LOCATION;
        }

        public static ITextLocation FindReservedIdLocationOfPinStatement(NY45IoSetting ioSetting, PinName pin, ReservedWordId reservedId) {
            var node = ioSetting.GetStatementNodes(NY45IoStatementTypeUtil.GetIoStatementType(pin)) as INode;
            // Reserved words are searched inside binary operator expressions that are elements of
            // the first array child, one level down; a reserved word placed directly in the array
            // is not found.
            var expr = node.Children.OfType<ArrayExpression>().FirstOrDefault();
            if (expr == null) {
                return Location.NO_LOCATION;
            }

            foreach(var e in expr.Expressions.OfType<BinaryOperatorExpression>().SelectMany(o => o.Children.OfType<PrimitiveExpression>())) {
                var rt = e.InnerToken as ReservedWordToken;
                // Only the first occurrence is returned, so a repeated word gives one location per
                // call.
                if (rt != null && rt.Id == reservedId) {
                    return rt.Location;
                }
            }

            return Location.NO_LOCATION;
        }
    }
}
