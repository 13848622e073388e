/*
 * Hands out operands that name the three scratch registers used by variable operations, at three
 * widths. Index 1 to 3 picks the register. The 1-bit and 4-bit requests name the VAROP_TEMPnL
 * registers, the 8-bit request names VAROP_TEMPn, and any other index, including 0, throws
 * ArgumentException.
 */
using System;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    /// <summary>
    /// Holds no state. Nothing records which indexes have been handed out, so two callers asking
    /// for the same index get operands on the same register.
    /// </summary>
    class TempRegisterService : ITempRegisterService
    {
        /// <summary>
        /// Returns a REGISTER_BIT operand, with bit passed to the operand as given. For example,
        /// Request1Bit(2, 3) names VAROP_TEMP2L with bit 3.
        /// </summary>
        public Operand Request1Bit(int index, int bit)
        {
            switch (index)
            {
                case 1:
                    // The register name is the enum member's name obtained through ToString, so
                    // renaming the enum member changes the emitted name.
                    return new NY9TOperand(RegisterName.VAROP_TEMP1L.ToString(), bit)
                    {
                        NY9TType = NY9TSymbolType.REGISTER_BIT
                    };

                case 2:
                    return new NY9TOperand(RegisterName.VAROP_TEMP2L.ToString(), bit)
                    {
                        NY9TType = NY9TSymbolType.REGISTER_BIT
                    };

                case 3:
                    return new NY9TOperand(RegisterName.VAROP_TEMP3L.ToString(), bit)
                    {
                        NY9TType = NY9TSymbolType.REGISTER_BIT
                    };
            }
            throw new ArgumentException("out of temp register");
        }

        /// <summary>
        /// Names the same L register as Request1Bit for that index, but typed REGISTER with no bit.
        /// </summary>
        public Operand Request4Bit(int index)
        {
            switch (index)
            {
                case 1:
                    return new NY9TOperand(RegisterName.VAROP_TEMP1L.ToString())
                    {
                        NY9TType = NY9TSymbolType.REGISTER
                    };

                case 2:
                    return new NY9TOperand(RegisterName.VAROP_TEMP2L.ToString())
                    {
                        NY9TType = NY9TSymbolType.REGISTER
                    };

                case 3:
                    return new NY9TOperand(RegisterName.VAROP_TEMP3L.ToString())
                    {
                        NY9TType = NY9TSymbolType.REGISTER
                    };
            }
            throw new ArgumentException("out of temp register");
        }

        /// <summary>
        /// Whole registers are typed REGISTER8 here, so index 1 gives VAROP_TEMP1 while the
        /// narrower requests give VAROP_TEMP1L.
        /// </summary>
        public Operand Request8Bit(int index)
        {
            switch (index)
            {
                case 1:
                    return new NY9TOperand(RegisterName.VAROP_TEMP1.ToString())
                    {
                        NY9TType = NY9TSymbolType.REGISTER8
                    };

                case 2:
                    return new NY9TOperand(RegisterName.VAROP_TEMP2.ToString())
                    {
                        NY9TType = NY9TSymbolType.REGISTER8
                    };

                case 3:
                    return new NY9TOperand(RegisterName.VAROP_TEMP3.ToString())
                    {
                        NY9TType = NY9TSymbolType.REGISTER8
                    };
            }
            throw new ArgumentException("out of temp register");
        }
    }
}
