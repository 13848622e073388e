/*
 * Hands out operands that name one of three fixed scratch registers, chosen by index 1 to 3 and
 * typed as 1-bit, 4-bit or 8-bit. It keeps no state, so nothing marks a register as in use. Two
 * requests with the same index name the same register, and callers keep values apart by using
 * different indexes.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.Service;
    using System;


    class TempRegisterService : ITempRegisterService
    {

        /// <summary>
        /// The bit goes to Operand unchanged, with no range check here. Index 1 yields VAROP_TEMP1L
        /// plus the bit, so Request1Bit(1, b) and Request4Bit(1) name the same register.
        /// </summary>
        public Operand Request1Bit(int index, int bit)
        {
            switch (index)
            {
                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1L.ToString(), bit)
                    {
                        Type = SymbolType.Register1
                    };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2L.ToString(), bit)
                    {
                        Type = SymbolType.Register1
                    };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3L.ToString(), bit)
                    {
                        Type = SymbolType.Register1
                    };
                // Any index other than 1, 2 or 3, including 0, throws ArgumentException.
                default:
                    throw new ArgumentException("out of temp register");
            }
        }

        public Operand Request4Bit(int index)
        {
            switch (index)
            {
                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1L.ToString())
                    {
                        Type = SymbolType.Register4
                    };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2L.ToString())
                    {
                        Type = SymbolType.Register4
                    };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3L.ToString())
                    {
                        Type = SymbolType.Register4
                    };
                default:
                    throw new ArgumentException("out of temp register");
            }
        }

        /// <summary>
        /// The 8-bit form uses the register names without the L suffix that the 1-bit and 4-bit
        /// forms use.
        /// </summary>
        public Operand Request8Bit(int index)
        {
            switch (index)
            {
                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1.ToString())
                    {
                        Type = SymbolType.Register8
                    };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2.ToString())
                    {
                        Type = SymbolType.Register8
                    };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3.ToString())
                    {
                        Type = SymbolType.Register8
                    };
                default:
                    throw new ArgumentException("out of temp register");
            }
        }
    }
}
