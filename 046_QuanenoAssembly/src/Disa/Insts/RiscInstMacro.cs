/*
 * Wraps a two-word macro definition as a disassembler instruction. It always spans four bytes and
 * matches only when four bytes remain and the macro accepts them. It reports one ROM-address
 * operand, the target the macro builds from both words, printed in hex.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Disa.Insts
{
    /// <summary>
    /// A two-word macro instruction (fgoto, fcall): both words must match, and the operand is the
    /// target put together from them.
    /// </summary>
    internal class RiscInstMacro : IInst
    {
        private readonly RiscInstructionMacro _macro;

        public RiscInstMacro(RiscInstructionMacro macro)
        {
            _macro = macro;
            Name = macro.Mnemonic.ToUpperInvariant();
        }

        public string Name { get; set; }

        public int GetLength()
        {
            return 4;
        }

        public bool Match(byte[] data, int offset)
        {
            return offset + 4 <= data.Length && _macro.IsMatch(data, offset, out _);
        }

        public int GetParamCount()
        {
            return 1;
        }

        public int GetParam(int index, byte[] data, int offset)
        {
            // With fewer than four bytes left, the operand is 0 rather than a read past the end of
            // the buffer.
            if (offset + 4 > data.Length)
            {
                return 0;
            }
            // The bool result is not checked, so the target means something only at an offset
            // where Match returned true.
            _macro.IsMatch(data, offset, out var target);
            return target;
        }

        public OperandType GetParamType(int index)
        {
            return OperandType.Rom;
        }

        public string FormatParam(int idx, int address, int value)
        {
            return string.Format("0x{0:X}", value);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
