/*
 * Relocation record for these byte-oriented instructions. The field starts at bit 0 of the bytes
 * beginning at text offset 1, after the opcode byte. The bus is eight bits, and the width is eight
 * bits per operand byte, so a two-byte operand gives 16. It starts absolute; callers may change
 * RelType.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class TelteNixRelocInfo : IRelocInfo
    {
        internal TelteNixRelocInfo(int wordLength)
        {
            Offset = 0;
            InstBusWidth = 8;
            InstWordLength = wordLength;
            Width = wordLength * 8;
            RelType = RelocType.Absolute;
            TextOffset = 1;
        }

        public int TextOffset
        {
            get;
            set;
        }

        public RelocType RelType
        {
            get;
            set;
        }

        public int Offset
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public int InstBusWidth
        {
            get;
            set;
        }

        public int InstWordLength
        {
            get;
            set;
        }
    }
}
