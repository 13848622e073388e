using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.IOPinMappings;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators
{
    /// <summary>
    /// GND may scan the matrix but may not be a matrix input, the first array of the matrix
    /// statement.
    /// </summary>
    class MatrixInputPinsValidateRule : IIoValidatorRule
    {
        public void Apply(NY7IoSetting setting, IErrorCollect ec)
        {
            if (!setting.MatrixPins.Any(o => o.Item2 == PinName.GND))
                return;

            // If the GND token can't be found in the first array, the error is still reported,
            // without a location; with several, the last one gives the location.
            Quaneno.Core.ITextLocation location = Location.NO_LOCATION;
            var node = setting.GetStatementNodes(NY7IoStatementType.IO_MATRIX) as ExpressionAssignStatement;
            var expr = node == null ? null : node.Expression as BinaryOperatorExpression;
            var inputs = expr == null ? null : expr.Expressions.OfType<ArrayExpression>().FirstOrDefault();
            if (inputs != null)
            {
                foreach (var rt in inputs.Expressions.OfType<PrimitiveExpression>().Select(o => o.InnerToken).OfType<ReservedWordToken>())
                {
                    if (rt.Id == ReservedWordId.GND)
                        location = rt.Location;
                }
            }

            ec.Add(location, QCodeErrorId.PIN_PROHIBIT_FOR_ASSIGNING_MATRIX, PinName.GND, "matrix input");
        }
    }
}
