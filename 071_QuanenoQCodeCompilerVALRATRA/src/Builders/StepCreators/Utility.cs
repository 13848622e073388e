/*
 * Converts a primitive expression's inner token into an Operand that carries the token's location.
 * It handles number, identifier, percent-number and pin tokens, and any other token kind gives
 * null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class Utility
    {
        public static Operand ConvertToOperand(PrimitiveExpression o)
        {
            var token = o.InnerToken;
            // Type checks run in order and the first match wins. Numbers and percent numbers pass
            // their Value, and identifiers pass their Name.
            if (token is NumberToken) { return new Operand((token as NumberToken).Value) { Location = token.Location }; }
            if (token is IdentifierToken) { return new Operand((token as IdentifierToken).Name) { Location = token.Location }; }
            if (token is PercentNumberToken) { return new Operand((token as PercentNumberToken).Value) { Location = token.Location }; }
            if (token is PinToken)
            {
                var pin = token as PinToken;
                // A pin token becomes an operand whose value is PinName.Get applied to its Port
                // and Feet.
                return new Operand(PinName.Get(pin.Port, pin.Feet)) { Location = token.Location };
            }
            return null;
        }
    }
}
