/*
 * Supplies the NY9T-specific hooks of VarAssignImplementResolver: operand creation and kind
 * checks. Its convertType also maps Port and Pin, which the operator resolvers' copies do not. So
 * CheckOperandType here recognises a PIN operand made by CreateOperand(PinName) when asked about
 * SymbolType.Pin, where those resolvers return false.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T
{
    internal class NY9TVarAssignImplementResolver : VarAssignImplementResolver
    {
        /// <summary>
        /// Status, Unknown, UnknownBit and any other kind fall to UNKNOWN through the default
        /// branch.
        /// </summary>
        private NY9TSymbolType convertType(SymbolType type)
        {
            switch (type)
            {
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
            case SymbolType.Port:
                return NY9TSymbolType.PORT;
            case SymbolType.Pin:
                return NY9TSymbolType.PIN;
            case SymbolType.Number:
                return NY9TSymbolType.NUMBER;
            default:
                return NY9TSymbolType.UNKNOWN;
            }
        }

        protected override bool CheckOperandType(Operand op, SymbolType type)
        {
            // The hard cast throws for an operand that is not an NY9TOperand.
            return((NY9TOperand)op).NY9TType==convertType(type);
        }

        protected override Operand CreateOperand(int value)
        {
            return new NY9TOperand(value);
        }

        protected override Operand CreateOperand(string value, SymbolType type = SymbolType.Register)
        {
            // Because Port is mapped here, a name string with SymbolType.Port yields an operand of
            // kind PORT.
            return new NY9TOperand(value)
            {
                NY9TType=convertType(type)
            };
        }

        protected override Operand CreateOperand(string value, int bit, SymbolType type = SymbolType.RegisterBit)
        {
            return new NY9TOperand(value, bit)
            {
                NY9TType=convertType(type)
            };
        }

        /// <summary>
        /// PIN is set directly, which agrees with convertType's Pin mapping, so
        /// CheckOperandType(op, SymbolType.Pin) holds for this operand.
        /// </summary>
        protected override Operand CreateOperand(PinName pin)
        {
            return new NY9TOperand(pin.Port, pin.Feet)
            {
                NY9TType=NY9TSymbolType.PIN
            };
        }
    }
}
