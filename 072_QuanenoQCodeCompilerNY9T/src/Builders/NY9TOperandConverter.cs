/*
 * Converts a generic syntax Operand into an NY9TOperand. Each source symbol type picks the
 * constructor and fields to use: number, port, pin, register with optional bit, or system
 * variable. Register and system variable kinds also set the matching NY9TType. A second method
 * maps symbol types in the same way as ModelInitializer.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class NY9TOperandConverter
    {
        public static NY9TOperand Convert(Operand operand)
        {
            // A null operand maps to null, so table rows can keep empty cells.
            if (operand == null) return null;
            NY9TOperand nop = null;
            switch (operand.Type)
            {
                case SymbolType.NUMBER:
                    nop = new NY9TOperand(operand.NumberValue);
                    break;
                case SymbolType.PORT:
                    // Ports, pins, registers and sysvars each use a different constructor. Only
                    // the register and sysvar cases also set NY9TType; the others keep whatever
                    // the constructor gives.
                    nop = new NY9TOperand(operand.PortValue){Location = operand.Location};
                    break;
                case SymbolType.PIN:
                    nop = new NY9TOperand(operand.PinValue.Port, operand.PinValue.Feet){Location = operand.Location};
                    break;
                case SymbolType.REGISTER:
                    nop = new NY9TOperand(operand.RegisterValue){NY9TType = NY9TSymbolType.REGISTER, Location = operand.Location};
                    break;
                case SymbolType.REGISTER_BIT:
                    nop = new NY9TOperand(operand.RegisterValue, operand.RegisterBitValue){NY9TType = NY9TSymbolType.REGISTER_BIT, Location = operand.Location};
                    break;
                case SymbolType.REGISTER8:
                    nop = new NY9TOperand(operand.RegisterValue){NY9TType = NY9TSymbolType.REGISTER8, Location = operand.Location};
                    break;
                case SymbolType.REGISTER8_BIT:
                    nop = new NY9TOperand(operand.RegisterValue, operand.RegisterBitValue){NY9TType = NY9TSymbolType.REGISTER8_BIT, Location = operand.Location};
                    break;
                case SymbolType.SYSVAR:
                    nop = new NY9TOperand(operand.RegisterValue){NY9TType = NY9TSymbolType.SYSVAR, Location = operand.Location};
                    break;
                case SymbolType.SYSVAR_BIT:
                    // A SYSVAR_BIT operand is built from RegisterValue and RegisterBitValue.
                    nop = new NY9TOperand(operand.RegisterValue, operand.RegisterBitValue){NY9TType = NY9TSymbolType.SYSVAR_BIT, Location = operand.Location};
                    break;
                case SymbolType.UNKNOWN:
                // Unknown and touchkey operands reuse the register-value constructor, so their
                // identifier travels as RegisterValue; the _BIT/KEYNO forms below add
                // RegisterBitValue.
                case SymbolType.TOUCHKEY:
                    nop = new NY9TOperand(operand.RegisterValue){Location = operand.Location};
                    break;
                case SymbolType.UNKNOWN_BIT:
                case SymbolType.TOUCHKEY_KEYNO:
                    nop = new NY9TOperand(operand.RegisterValue, operand.RegisterBitValue){Location = operand.Location};
                    break;
            }
            // These lines run for every case, so Type stays the original SymbolType and Location
            // is set even for NUMBER, whose initializer omits it.
            nop.Type = operand.Type;
            nop.Location = operand.Location;
            return nop;
        }

        /// <summary>
        /// Same four-way mapping as ModelInitializer.ConvertSymbolType; every other type yields
        /// UNKNOWN.
        /// </summary>
        public NY9TSymbolType ConvertSymbolType(SymbolType symtype)
        {
            switch (symtype)
            {
                case SymbolType.NUMBER:
                    return NY9TSymbolType.NUMBER;
                case SymbolType.PORT:
                    return NY9TSymbolType.PORT;
                case SymbolType.REGISTER:
                    return NY9TSymbolType.REGISTER;
                case SymbolType.REGISTER8:
                    return NY9TSymbolType.REGISTER8;
            }
            return NY9TSymbolType.UNKNOWN;
        }

    }
}
