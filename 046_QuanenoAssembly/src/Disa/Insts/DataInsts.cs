/*
 * Two fallback disassembler entries that show as raw data a position which decodes as no
 * instruction. Match accepts any position, and GetParam reads the value, taking bytes past the end
 * of the data as 0.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Disa.Insts
{
    /// <summary>
    /// A word that is not an instruction, shown as data (DW) with its ROM-bus-width bits.
    /// </summary>
    internal class RiscDataInst : IInst
    {
        /// <summary>
        /// Keeps the low RomBusWidth bits of a word.
        /// </summary>
        private readonly int _mask;

        public RiscDataInst(IcProfile profile)
        {
            _mask = (1 << profile.MaskRom.RomBusWidth) - 1;
            Name = "DW";
        }

        public string Name { get; set; }

        /// <summary>
        /// Always consumes two bytes, one little-endian word, whatever the ROM width.
        /// </summary>
        public int GetLength()
        {
            return 2;
        }

        public bool Match(byte[] data, int offset)
        {
            return true;
        }

        public int GetParamCount()
        {
            return 1;
        }

        public int GetParam(int index, byte[] data, int offset)
        {
            // Little-endian: bytes 0xFF and 0xFF on a 14-bit ROM give 0x3FFF, printed as "0x3FFF".
            var low = offset < data.Length ? data[offset] : 0;
            var high = offset + 1 < data.Length ? data[offset + 1] : 0;
            return (low | (high << 8)) & _mask;
        }

        public OperandType GetParamType(int index)
        {
            return OperandType.Immediately;
        }

        public string FormatParam(int idx, int address, int value)
        {
            return string.Format("0x{0:X}", value);
        }
    }

    /// <summary>
    /// A byte of a TELTENIX ROM that is not an instruction, shown as .byte.
    /// </summary>
    internal class TelteNixDataInst : IInst
    {
        public TelteNixDataInst()
        {
            Name = ".byte";
        }

        public string Name { get; set; }

        public int GetLength()
        {
            return 1;
        }

        public bool Match(byte[] data, int offset)
        {
            return true;
        }

        public int GetParamCount()
        {
            return 1;
        }

        public int GetParam(int index, byte[] data, int offset)
        {
            return offset < data.Length ? data[offset] : 0;
        }

        public OperandType GetParamType(int index)
        {
            return OperandType.Immediately;
        }

        public string FormatParam(int idx, int address, int value)
        {
            // A byte of 10 prints as "$0A".
            return string.Format("${0:X2}", value);
        }
    }
}
