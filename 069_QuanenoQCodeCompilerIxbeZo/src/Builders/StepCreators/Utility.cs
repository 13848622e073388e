/*
 * Converts a primitive expression into an Operand according to the kind of its inner token:
 * number, identifier, percent number or pin. Each result carries the token's location, cast to
 * ITextLocation. Any other token kind gives null.
 */
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators
{
    class Utility
    {
        public static Operand ConvertToOperand(PrimitiveExpression o)
        {
            Quaneno.QCode.Syntax.IElement innerToken = o.InnerToken;

            if (innerToken is Quaneno.QCode.Syntax.NumberToken)
                return new Operand(((Quaneno.QCode.Syntax.NumberToken)innerToken).Value)
                {
                    Location = (ITextLocation)innerToken.Location
                };

            if (innerToken is Quaneno.QCode.Syntax.IdentifierToken)
                return new Operand(((Quaneno.QCode.Syntax.IdentifierToken)innerToken).Name)
                {
                    Location = (ITextLocation)innerToken.Location
                };

            // A percent number is passed its Value exactly as a plain number is, so the two
            // produce Operands the same way here.
            if (innerToken is Quaneno.QCode.Syntax.PercentNumberToken)
                return new Operand(((Quaneno.QCode.Syntax.PercentNumberToken)innerToken).Value)
                {
                    Location = (ITextLocation)innerToken.Location
                };

            if(innerToken is PinToken)
            {
                var pin = innerToken as PinToken;
                // For a pin token, PinName.Get turns the port and feet values into a name, and the
                // Operand is built from that name.
                return new Operand(PinName.Get(pin.Port, pin.Feet)){ Location = (ITextLocation)innerToken.Location };
            }

            return null;
        }
    }
}
