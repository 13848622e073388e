/*
 * Hands out operands for three fixed temporary registers, selected by index 1 to 3; any other
 * index throws ArgumentException. Nothing tracks which indexes are in use, so temporaries needed
 * at the same time must use distinct indexes.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.Service;
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class TempRegisterService : ITempRegisterService
    {
        /// <summary>
        /// Returns the VAROP_TEMPnL register typed UFUREG4 with the given bit. The bit is not
        /// range-checked here.
        /// </summary>
        public Operand Request1Bit(int index, int bit)
        {
            switch (index)
            {

                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1L.ToString(),bit) { Type = SymbolType.UFUREG4 };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2L.ToString(),bit) { Type = SymbolType.UFUREG4 };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3L.ToString(),bit) { Type = SymbolType.UFUREG4 };
            }
            throw new ArgumentException("out of temp register");
        }

        /// <summary>
        /// Uses the same register as Request1Bit for the same index, typed DFUREG4, so a 1-bit and
        /// a 4-bit temporary with equal index overlap.
        /// </summary>
        public Operand Request4Bit(int index)
        {
            switch (index)
            {

                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1L.ToString()) { Type = SymbolType.DFUREG4 };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2L.ToString()) { Type = SymbolType.DFUREG4 };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3L.ToString()) { Type = SymbolType.DFUREG4 };
            }
            throw new ArgumentException("out of temp register");
        }

        /// <summary>
        /// Uses VAROP_TEMPn rather than the L-suffixed name, typed DFUREG8.
        /// </summary>
        public Operand Request8Bit(int index)
        {
            switch (index)
            {

                case 1:
                    return new Operand(RegisterName.VAROP_TEMP1.ToString()) { Type = SymbolType.DFUREG8 };
                case 2:
                    return new Operand(RegisterName.VAROP_TEMP2.ToString()) { Type = SymbolType.DFUREG8 };
                case 3:
                    return new Operand(RegisterName.VAROP_TEMP3.ToString()) { Type = SymbolType.DFUREG8 };
            }
            throw new ArgumentException("out of temp register");
        }
    }
}
