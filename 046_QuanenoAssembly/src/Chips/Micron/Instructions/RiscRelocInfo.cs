/*
 * Relocation record for one RISC operand. It copies the operand's bit offset and width and the
 * instruction's word length, and starts as absolute with a text offset of zero. InstBusWidth stays
 * zero until RiscInstruction's Ic setter fills it in.
 */
using Quaneno.Assembly.Chips.Icprofile;

namespace Quaneno.Assembly.Chips.Micron.Instructions
{
    class RiscRelocInfo : IRelocInfo
    {
        public RiscRelocInfo(Operand operand, int wordLength)
        {
            Offset = operand.Offset;
            Width = operand.Width;
            InstWordLength = wordLength;
            RelType = RelocType.Absolute;
            TextOffset = 0;
            
        }

        public RelocType RelType
        {
            get;
            set;
        }

        public int TextOffset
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
