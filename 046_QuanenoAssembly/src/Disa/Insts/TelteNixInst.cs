/*
 * Adapts one TELTENIX opcode definition to the disassembler's instruction interface. Match checks
 * the opcode byte and that the whole instruction fits in the buffer. GetParam then rebuilds the
 * operand from the one or two bytes after the opcode, and GetParamType classifies it for the
 * caller. FormatParam prints the operand in the addressing mode's syntax, using the instruction's
 * own address to resolve relative branches.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Disa.Insts
{
    /// <summary>
    /// A TELTENIX instruction: an opcode byte and, by addressing mode, a one-byte or two-byte
    /// (low byte first) operand, written in the assembler's syntax.
    /// </summary>
    internal class TelteNixInst : IInst
    {
        private readonly ITelteNixInstruction _inst;

        public TelteNixInst(ITelteNixInstruction inst)
        {
            _inst = inst;
            Name = inst.Mnemonic.ToUpperInvariant();
        }

        public string Name { get; set; }

        public int GetLength()
        {
            return _inst.InstructionLength;
        }

        public bool Match(byte[] data, int offset)
        {
            // The opcode byte alone selects the instruction. The length check rejects an
            // instruction cut off at the end of the data, so GetParam never has to read beyond the
            // buffer for a match.
            return offset < data.Length && data[offset] == _inst.OpCode && offset + GetLength() <= data.Length;
        }

        public int GetParamCount()
        {
            // A one-byte instruction has no operand, and longer ones have exactly one, so the
            // index passed to the other operand methods is not consulted.
            return GetLength() > 1 ? 1 : 0;
        }

        public int GetParam(int index, byte[] data, int offset)
        {
            // Bytes past the end read as 0 instead of throwing. For a three-byte instruction
            // followed by 34 12, the result is 0x34 | (0x12 << 8) = 0x1234.
            var low = offset + 1 < data.Length ? data[offset + 1] : 0;
            if (GetLength() < 3)
            {
                return low;
            }
            var high = offset + 2 < data.Length ? data[offset + 2] : 0;
            return low | (high << 8);
        }

        public OperandType GetParamType(int index)
        {
            switch (_inst.AddressingMode)
            {
                case TelteNixAddressingMode.IMMEDIATE:
                    return OperandType.Immediately;
                case TelteNixAddressingMode.RELATIVE:
                case TelteNixAddressingMode.ABSOLUTE:
                case TelteNixAddressingMode.ABSOLUTE_INDIRECT:
                    return OperandType.Rom;
                default:
                    // Zero-page and indexed modes, and any mode not listed above, are classed as
                    // data memory operands.
                    return OperandType.Mem;
            }
        }

        /// <summary>
        /// A relative branch shows its target: the address after the instruction plus the signed
        /// displacement.
        /// </summary>
        public string FormatParam(int idx, int address, int value)
        {
            switch (_inst.AddressingMode)
            {
                case TelteNixAddressingMode.IMMEDIATE:
                    return string.Format("#${0:X2}", value);
                case TelteNixAddressingMode.RELATIVE:
                    // The operand byte is taken as signed. For example, a two-byte branch at
                    // 0x8000 with operand 0xFC gives 0x8000 + 2 + (-4) = 0x7FFE.
                    return string.Format("${0:X4}", address + GetLength() + (sbyte)value);
                case TelteNixAddressingMode.ZEROPAGE:
                    return string.Format("${0:X2}", value);
                case TelteNixAddressingMode.ZEROPAGE_X_INDEXED:
                    return string.Format("${0:X2},X", value);
                case TelteNixAddressingMode.ZEROPAGE_Y_INDEXED:
                    return string.Format("${0:X2},Y", value);
                case TelteNixAddressingMode.ZEROPAGE_INDIRECT:
                    return string.Format("(${0:X2})", value);
                case TelteNixAddressingMode.ZEROPAGE_X_INDEXED_INDIRECT:
                    return string.Format("(${0:X2},X)", value);
                case TelteNixAddressingMode.ZEROPAGE_INDIRECT_Y_INDEXED:
                    return string.Format("(${0:X2}),Y", value);
                case TelteNixAddressingMode.ABSOLUTE_X_INDEXED:
                    return string.Format("${0:X4},X", value);
                case TelteNixAddressingMode.ABSOLUTE_Y_INDEXED:
                    return string.Format("${0:X4},Y", value);
                case TelteNixAddressingMode.ABSOLUTE_INDIRECT:
                    return string.Format("(${0:X4})", value);
                case TelteNixAddressingMode.ABSOLUTE_X_INDEXED_INDIRECT:
                    return string.Format("(${0:X4},X)", value);
                default:
                    // Plain absolute and any other unlisted mode print as a four-digit address.
                    return string.Format("${0:X4}", value);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
