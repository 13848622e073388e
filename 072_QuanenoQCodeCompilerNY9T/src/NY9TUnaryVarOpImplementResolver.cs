/*
 * Supplies the NY9T-specific hooks of UnaryVarOpImplementResolver. It creates NY9TOperand values
 * for numbers, named registers or bits, and pins. It checks an operand's kind by comparing
 * NY9TType with the NY9T kind that convertType gives for a generic SymbolType.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T
{
    internal class NY9TUnaryVarOpImplementResolver : UnaryVarOpImplementResolver
    {
        protected override bool CheckOperandType(Operand op, SymbolType type)
        {
            // The hard cast throws InvalidCastException for an operand that is not an NY9TOperand.
            return ((NY9TOperand)op).NY9TType==convertType(type);
        }

        protected override Operand CreateOperand(int value)
        {
            return new NY9TOperand(value);
        }

        protected override Operand CreateOperand(string value, SymbolType type = SymbolType.Register)
        {
            return new NY9TOperand(value)
            {
                NY9TType=convertType(type)
            };
        }

        /// <summary>
        /// The default type gives REGISTER_BIT. Passing Register8Bit or SystemVarBit yields
        /// REGISTER8_BIT or SYSVAR_BIT instead.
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
            // PIN is set directly, since convertType has no Pin case and would give UNKNOWN.
            return new NY9TOperand(pin.Port, pin.Feet)
            {
                NY9TType=NY9TSymbolType.PIN
            };
        }

        /// <summary>
        /// Pin, Port, Status and UnknownBit fall to UNKNOWN.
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
