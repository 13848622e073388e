using System;
using System.Linq;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// Turns the operands of the syntax tree into model operands.
    /// </summary>
    internal static class StepCreatorUtil
    {
        /// <summary>
        /// The operand that a primitive expression names: a number (a channel counts as its
        /// number), a port, a pin, a register or system variable, or a register bit. A minus sign in
        /// front of a number gives the negative number. Null for any other expression.
        /// </summary>
        public static Operand CreateOperand(this IExpression expression)
        {
            var unary = expression as UnaryOperatorExpression;
            if (unary != null)
            {
                return CreateNegativeOperand(unary);
            }

            var primitive = expression as PrimitiveExpression;
            if (primitive == null)
            {
                return null;
            }

            Operand operand;
            var token = primitive.InnerToken;
            var pin = token as PinToken;
            var port = token as PortToken;
            var number = token as INumberToken;
            var bit = token as IKeywordBitToken;
            var keyword = token as IKeywordToken;
            if (pin != null)
            {
                operand = new Operand(PinName.Get(pin.Port, pin.Feet));
            }
            else if (port != null)
            {
                operand = new Operand(port.Port);
            }
            else if (number != null)
            {
                operand = new Operand(number.Value);
            }
            else if (bit != null)
            {
                operand = new Operand(bit.Name, bit.Bit);
            }
            else if (keyword != null)
            {
                operand = new Operand(keyword.Name);
            }
            else
            {
                return null;
            }
            operand.Location = primitive.Location;
            return operand;
        }

        /// <summary>
        /// The negative number of "-n"; null when the expression is not a minus sign and a number.
        /// </summary>
        public static Operand CreateNegativeOperand(UnaryOperatorExpression expression)
        {
            int value;
            if (expression.Id != OperatorId.MINUS || !TryConvertToInt(expression.Expression, out value))
            {
                return null;
            }
            return new Operand(-value) { Location = expression.Location };
        }

        public static Operand CreateRegOperand(IKeywordToken token)
        {
            return new Operand(token.Name) { Location = token.Location };
        }

        public static Operand CreateRegBitOperand(IKeywordBitToken token)
        {
            return new Operand(token.Name, token.Bit) { Location = token.Location };
        }

        public static bool TryConvertToInt(IExpression expression, out int value)
        {
            return TryConvertToInt(expression, ExpressionStyle.Number, out value);
        }

        public static bool TryConvertToInt(IExpression expression, out NumberModel value)
        {
            return TryConvertToInt(expression, ExpressionStyle.Number, out value);
        }

        /// <summary>
        /// As the int form, with the location of the expression.
        /// </summary>
        public static bool TryConvertToInt(IExpression expression, ExpressionStyle style, out NumberModel value)
        {
            int number;
            if (!TryConvertToInt(expression, style, out number))
            {
                value = null;
                return false;
            }
            value = new NumberModel(number, expression.Location);
            return true;
        }

        /// <summary>
        /// The integer value of a number, or of a channel when the style allows channels, or of a
        /// floating number rounded when it allows floating numbers; "-n" gives the negative value.
        /// The music style takes a channel or a number.
        /// </summary>
        public static bool TryConvertToInt(IExpression expression, ExpressionStyle style, out int value)
        {
            if (style.HasFlag(ExpressionStyle.Music))
            {
                style |= ExpressionStyle.ChannelOrNumber;
            }
            value = 0;
            var unary = expression as UnaryOperatorExpression;
            if (unary != null)
            {
                int inner;
                if (unary.Id == OperatorId.MINUS && TryConvertToInt(unary.Expression, style, out inner))
                {
                    value = -inner;
                    return true;
                }
                return false;
            }

            var primitive = expression as PrimitiveExpression;
            if (primitive == null)
            {
                return false;
            }
            var token = primitive.InnerToken;
            if (token is ChannelToken)
            {
                if (!style.HasFlag(ExpressionStyle.Channel))
                {
                    return false;
                }
                value = ((ChannelToken)token).Value;
                return true;
            }
            if (token is FloatNumberToken)
            {
                if (!style.HasFlag(ExpressionStyle.Floating))
                {
                    return false;
                }
                value = (int)Math.Round(((FloatNumberToken)token).ValueNumber, MidpointRounding.AwayFromZero);
                return true;
            }
            var number = token as INumberToken;
            if (number != null && style.HasFlag(ExpressionStyle.Number))
            {
                value = number.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The comparison of a condition; null for an operator that does not compare.
        /// </summary>
        public static ConditionalOpType? ConvertToOpType(OperatorId id)
        {
            switch (id)
            {
                case OperatorId.EQUAL:
                    return ConditionalOpType.EQUAL;
                case OperatorId.NOT_EQUAL:
                    return ConditionalOpType.NOT_EQUAL;
                case OperatorId.MORE:
                    return ConditionalOpType.MORE;
                case OperatorId.MORE_EQUAL:
                    return ConditionalOpType.MORE_EQUAL;
                case OperatorId.LESS:
                    return ConditionalOpType.LESS;
                case OperatorId.LESS_EQUAL:
                    return ConditionalOpType.LESS_EQUAL;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The voice output written in the script ("PWM", "DAC", "PWM+DAC", "Push-Pull"), compared
        /// without regard to case and spaces; NOT_SET for any other text.
        /// </summary>
        public static VoiceOutput ConvertToVoiceOutput(string text)
        {
            var key = (text ?? string.Empty).Replace(" ", string.Empty);
            foreach (VoiceOutput output in Enum.GetValues(typeof(VoiceOutput)))
            {
                if (output != VoiceOutput.NOT_SET && string.Equals(Util.QcTextExtension.QcText(output), key, StringComparison.OrdinalIgnoreCase))
                {
                    return output;
                }
            }
            return VoiceOutput.NOT_SET;
        }

        /// <summary>
        /// The channel number a channel keyword ends with, such as 3 for PauseV3; 0 for a keyword
        /// without a number.
        /// </summary>
        public static int ConvertToChannel(ReservedWordId keyword)
        {
            var name = keyword.ToString();
            var digits = new string(name.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            int channel;
            return int.TryParse(digits, out channel) ? channel : 0;
        }
    }
}
