/*
 * Builds one .IC instruction record from a RISC instruction and the chip profile.
 * ConvertInstruction sets the name, opcode and opcode mask, then fills the first two operand slots
 * through GetOperandMask for bit positions and GetCheckFlag for the checks.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.BcbSupport
{
    public partial class IcExport
    {
        /// <summary>
        /// One instruction record of the .IC file: the fixed opcode bits and their mask, and for
        /// the first two operands their bits in the instruction word and the checks they get.
        /// </summary>
        private static Instruction ConvertInstruction(IcProfile profile, IRiscInstruction inst)
        {
            var operands = inst.GetOperands();
            var wordLength = inst.GetWordLength();
            var instructionBits = profile.MaskRom.RomBusWidth * wordLength;
            // An instruction spans RomBusWidth bits per word; 14-bit words in a two-word
            // instruction give 28 bits and a mask of 0xFFFFFFF. At 63 bits or more the mask is all
            // ones, since C# takes a long shift count modulo 64.
            var instructionMask = instructionBits >= 63 ? -1L : (1L << instructionBits) - 1;

            // The mnemonic is cut to 16 characters, and the opcode mask is clipped to the
            // instruction's bits before the cast to int.
            var result = new Instruction
            {
                sName = inst.Mnemonic.Length > 16 ? inst.Mnemonic.Substring(0, 16) : inst.Mnemonic,
                iOpCode = (int)inst.Opcode,
                iOpCodeMask = (int)(inst.GetOpcodeMask() & instructionMask),
                iNumOfAddr = wordLength
            };

            // Operands past the second are not exported, and iType comes from the first operand
            // only. A null or empty list leaves the operand fields at their defaults.
            if (operands != null && operands.Count > 0)
            {
                result.iOp1Mask = GetOperandMask(operands[0]);
                result.iOp1TestFlag = GetCheckFlag(operands[0]);
                result.iType = (int)operands[0].Type;
            }
            if (operands != null && operands.Count > 1)
            {
                result.iOp2Mask = GetOperandMask(operands[1]);
                result.iOp2TestFlag = GetCheckFlag(operands[1]);
            }
            return result;
        }

        /// <summary>
        /// Width 5 at offset 3 gives 0x1F shifted left by 3, which is 0xF8.
        /// </summary>
        private static int GetOperandMask(Operand operand)
        {
            return ((1 << operand.Width) - 1) << operand.Offset;
        }

        /// <summary>
        /// Each check enabled on the operand adds its own flag; with none enabled the result is
        /// None.
        /// </summary>
        private static OperandCheckFlag GetCheckFlag(Operand operand)
        {
            var checkFlags = OperandCheckFlag.None;
            if (operand.CheckAllSfrUnimp)
            {
                checkFlags |= OperandCheckFlag.CHK_ERR_ON_ALL_UNIMP;
            }
            if (operand.CheckSomeSfrUnimp)
            {
                checkFlags |= OperandCheckFlag.CHK_WRN_ON_SOME_UNIMP;
            }
            if (operand.CheckBitUnimp)
            {
                checkFlags |= OperandCheckFlag.CHK_ERR_ON_BIT_UNIMP;
            }
            if (operand.CheckReadOnly)
            {
                checkFlags |= OperandCheckFlag.CHK_ERR_ON_READ_ONLY;
            }
            if (operand.CheckWriteOnly)
            {
                checkFlags |= OperandCheckFlag.CHK_ERR_ON_WRITE_ONLY;
            }
            if (operand.CheckCrossingPage)
            {
                checkFlags |= OperandCheckFlag.CHK_ERR_ON_CROSSING_PAGE;
            }
            return checkFlags;
        }
    }
}
