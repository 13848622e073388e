/*
 * Supplies the NY9T-specific hooks of BinaryVarOpImplementResolver. It builds NY9TOperand values
 * for numbers, named registers or bits, and pins. It checks operand kinds by comparing NY9TType
 * with convertType's mapping. It swaps an operand that must be widened for a temporary register
 * from the supplied ITempRegisterService.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T
{
    internal class NY9TBinaryVarOpImplementResolver : BinaryVarOpImplementResolver
    {
        /// <summary>
        /// Only targetBit 4 or 8 yields a register here; 0 and other widths return null. Only port,
        /// pin, system-variable and register kinds can be elevated. A non-NY9T operand makes the
        /// as-cast null, so reading NY9TType throws.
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
            // The hard cast throws for an operand that is not an NY9TOperand.
            return ((NY9TOperand)op).NY9TType == convertType(type);
        }

        protected override Operand CreateOperand(int value)
        {
            return new NY9TOperand(value);
        }

        /// <summary>
        /// With the default type the operand becomes REGISTER. Passing Pin, Port or Status gives
        /// UNKNOWN, because convertType has no case for them.
        /// </summary>
        protected override Operand CreateOperand(string value, SymbolType type = SymbolType.Register)
        {
            return new NY9TOperand(value)
            {
                NY9TType = convertType(type)
            };
        }

        protected override Operand CreateOperand(string value, int bit, SymbolType type = SymbolType.RegisterBit)
        {
            return new NY9TOperand(value, bit)
            {
                NY9TType = convertType(type)
            };
        }

        /// <summary>
        /// NY9TType is set to PIN explicitly, since no SymbolType passes through convertType here.
        /// </summary>
        protected override Operand CreateOperand(PinName pin)
        {
            return new NY9TOperand(pin.Port, pin.Feet)
            {
                NY9TType = NY9TSymbolType.PIN
            };
        }

        /// <summary>
        /// Pin, Port, Status and UnknownBit fall to UNKNOWN, as in the conditional resolver's copy
        /// of this mapping.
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
