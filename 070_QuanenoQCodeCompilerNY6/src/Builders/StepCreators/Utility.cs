/*
 * Converts a primitive expression's inner token into an Operand that carries the token's location.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
    internal class Utility
    {
        public static Operand ConvertToOperand(PrimitiveExpression o)
        {
            // Number, identifier, percent-number and pin tokens are tried in this order; a pin
            // becomes an operand named by PinName.Get from its port and feet.
            var token = o.InnerToken;
            if (token is NumberToken)
                return new Operand((token as NumberToken).Value) { Location = token.Location };
            if (token is IdentifierToken)
                return new Operand((token as IdentifierToken).Name) { Location = token.Location };
            if (token is PercentNumberToken)
                return new Operand((token as PercentNumberToken).Value) { Location = token.Location };
            if (token is PinToken)
            {
                var pinTok = token as PinToken;
                return new Operand(PinName.Get(pinTok.Port, pinTok.Feet)) { Location = token.Location };
            }
            // Any other token type gives null.
            return null;
        }
    }
}
