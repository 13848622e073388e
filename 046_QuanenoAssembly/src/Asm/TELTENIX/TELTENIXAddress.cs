/*
 * Represents a program counter value together with the offset of its section. Advance returns a
 * new address and keeps that offset.
 */
namespace Quaneno.Assembly.Asm.TELTENIX
{
    internal class TELTENIXAddress : IAddress
    {
        private readonly int _sectionOffset;

        public TELTENIXAddress(int addr,int sectionAbsOffset)
        {
            RomAddress = addr;
            _sectionOffset = sectionAbsOffset;
        }

        #region IAddress Members

        public int RomAddress { get; private set; }

        public IAddress Advance(int step)
        {
            return new TELTENIXAddress(RomAddress + step,_sectionOffset);
        }

        public string GetText()
        {
            int addr = RomAddress;
            // Only a positive offset is added: RomAddress 0x12 with offset 0x100 prints "0112",
            // while an offset of 0 or below prints "0012".
            if (_sectionOffset > 0)
            {
                addr += _sectionOffset;
            }
            return string.Format("{0:X4}", addr);
        }

        #endregion

        public override string ToString()
        {
            return GetText();
        }

    }
}
