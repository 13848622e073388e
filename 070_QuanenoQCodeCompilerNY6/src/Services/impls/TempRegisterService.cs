using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.Service;
using System;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    /// <summary>
    /// Hands out operands naming one of three fixed temporary registers, chosen by an index from 1
    /// to 3, at 1-bit, 4-bit or 8-bit width. An index outside 1 to 3 throws ArgumentException. The
    /// 1-bit and 4-bit requests name the TEMPnL registers, and the 8-bit request names TEMPn. The
    /// service keeps no state, so asking twice for the same index returns an operand for the same
    /// register, and callers must keep their own indexes apart.
    /// </summary>
    class TempRegisterService : ITempRegisterService
    {
        /// <summary>
        /// The bit argument is passed to Operand unchanged. For example, Request1Bit(2, 3) names
        /// VAROP_TEMP2L with bit 3, typed Int1.
        /// </summary>
        public Operand Request1Bit(int index, int bit)
        {
            switch (index)
            {
                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1L.ToString(), bit) { Type = SymbolType.Int1 };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2L.ToString(), bit) { Type = SymbolType.Int1 };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3L.ToString(), bit) { Type = SymbolType.Int1 };
                default:
                    throw new ArgumentException("out of temp register");
            }
        }

        /// <summary>
        /// The same registers as Request1Bit, named whole with no bit and typed Int4.
        /// </summary>
        public Operand Request4Bit(int index)
        {
            switch (index)
            {
                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1L.ToString()) { Type = SymbolType.Int4 };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2L.ToString()) { Type = SymbolType.Int4 };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3L.ToString()) { Type = SymbolType.Int4 };
                default:
                    throw new ArgumentException("out of temp register");
            }
        }

        public Operand Request8Bit(int index)
        {
            switch (index)
            {
                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1.ToString()) { Type = SymbolType.Int8 };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2.ToString()) { Type = SymbolType.Int8 };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3.ToString()) { Type = SymbolType.Int8 };
                default:
                    throw new ArgumentException("out of temp register");
            }
        }
    }
}
