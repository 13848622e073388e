/*
 * Supplies the NY9T-specific hooks of MultiplyVarOpImplementResolver: operand creation, kind
 * checks and widening. Operands are NY9TOperand values for numbers, named registers or bits, and
 * pins. Kind checks compare NY9TType with convertType's mapping. Widening returns a temporary
 * 4-bit or 8-bit register from the supplied ITempRegisterService in place of the operand.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T
{
    internal class NY9TVariableMultiplyImplementResolver : MultiplyVarOpImplementResolver
    {
        /// <summary>
        /// The operand's value is ignored; only its kind and targetBit decide. Widths other than 4
        /// and 8 return null, and so do kinds outside the listed ones (NUMBER, STATUS, SYSVAR_BIT,
        /// UNKNOWN). A non-NY9T operand makes the as-cast null, so reading NY9TType throws.
        /// </summary>
        protected override Operand ElevateTo(int targetBit, Operand op, int nextIndex, ITempRegisterService regRequester)
        {
            var operand = op as NY9TOperand;
            switch (operand.NY9TType)
            {
                case NY9TSymbolType.PORT:
                case NY9TSymbolType.PIN:
                case NY9TSymbolType.SYSVAR:
                case NY9TSymbolType.REGISTER:
                case NY9TSymbolType.REGISTER_BIT:
                case NY9TSymbolType.REGISTER8:
                case NY9TSymbolType.REGISTER8_BIT:
                    if (targetBit == 4)
                    {
                        return regRequester.Request4Bit(nextIndex);
                    }
                    else if (targetBit == 8)
                    {
                        return regRequester.Request8Bit(nextIndex);
                    }
                    break;
            }
            return null;
        }

        protected override bool CheckOperandType(Operand op, SymbolType type)
        {
            // The hard cast throws InvalidCastException for an operand that is not an NY9TOperand.
            return ((NY9TOperand)op).NY9TType==convertType(type);
        }

        protected override Operand CreateOperand(int value)
        {
            return new NY9TOperand(value);
        }

        /// <summary>
        /// The default type gives REGISTER. A type convertType lacks, such as Port, gives UNKNOWN.
        /// </summary>
        protected override Operand CreateOperand(string value, SymbolType type = SymbolType.Register)
        {
            return new NY9TOperand(value)
            {
                NY9TType=convertType(type)
            };
        }

        /// <summary>
        /// The default type gives REGISTER_BIT, while Register8Bit and SystemVarBit keep their own
        /// NY9T kinds.
        /// </summary>
        protected override Operand CreateOperand(string value, int bit, SymbolType type = SymbolType.RegisterBit)
        {
            return new NY9TOperand(value, bit)
            {
                NY9TType=convertType(type)
            };
        }

        protected override Operand CreateOperand(PinName pin)
        {
            // PIN is set directly rather than through convertType, which has no Pin case.
            return new NY9TOperand(pin.Port, pin.Feet)
            {
                NY9TType=NY9TSymbolType.PIN
            };
        }

        /// <summary>
        /// Pin, Port, Status and UnknownBit end in UNKNOWN.
        /// </summary>
        private NY9TSymbolType convertType(SymbolType type)
        {
            switch (type)
            {
                case SymbolType.Number:
                    return NY9TSymbolType.NUMBER;
                case SymbolType.Register:
                    return NY9TSymbolType.REGISTER;
                case SymbolType.RegisterBit:
                    return NY9TSymbolType.REGISTER_BIT;
                case SymbolType.Register8:
                    return NY9TSymbolType.REGISTER8;
                case SymbolType.Register8Bit:
                    return NY9TSymbolType.REGISTER8_BIT;
                case SymbolType.SystemVar:
                    return NY9TSymbolType.SYSVAR;
                case SymbolType.SystemVarBit:
                    return NY9TSymbolType.SYSVAR_BIT;
                case SymbolType.Unknown:
                default:
                    return NY9TSymbolType.UNKNOWN;
            }
        }
    }
}
