/*
 * Reports PIN_PROHIBIT_FOR_ASSIGNING_MATRIX when GND is used as a matrix input pin. The decision
 * comes from the parsed matrix pins, and the matrix statement's syntax is searched only to find
 * where to place the error.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Syntax;
using System.Linq;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.IoRules
{
    class MatrixInputPinsValidateRule : IIoValidatorRule {
        public void Apply(NY45IoSetting setting, IErrorCollect ec) {
            // if not exsits GND pin,  ignore inspection
            if (!setting.MatrixPins.Any(o => o.Item2 == PinName.GND)) {
                return;
            }

            var location = Location.NO_LOCATION;

            var node = setting.GetStatementNodes(NY45IoStatementType.IO_MATRIX) as ExpressionAssignStatement;
            if (node != null) {
                var expr = node.Expression as BinaryOperatorExpression;
                if (expr != null) {
                    // Only the first array operand of the binary expression is searched, as the
                    // input pin list.
                    var inputPinArray = expr.Expressions.OfType<ArrayExpression>().First();
                    if (inputPinArray != null) {
                        foreach (var p in inputPinArray.Expressions.OfType<PrimitiveExpression>()) {
                            if (p.InnerToken is ReservedWordToken) {
                                var rt = p.InnerToken as ReservedWordToken;
                                if (rt.Id == ReservedWordId.GND) {
                                    // The location keeps being overwritten, so the last GND in the
                                    // array gives the location.
                                    location = rt.Location;
                                }
                            }
                        }
                    }
                }
            }

            // Reported even when no GND token was located, in which case the error carries
            // NO_LOCATION.
            ec.Add(location, QCodeErrorId.PIN_PROHIBIT_FOR_ASSIGNING_MATRIX, PinName.GND, "matrix input");
        }
    }
}
