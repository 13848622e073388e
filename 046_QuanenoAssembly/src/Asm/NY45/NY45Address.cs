

/*
 * Represents a ROM address counted in two-byte words, built from byte values. The constructor
 * halves both the address and the section offset, Advance builds a new address through the same
 * constructor, and the text form adds the section offset to the word address as four hex digits.
 */
namespace Quaneno.Assembly.Asm.NY45
{
    class NY45Address : IAddress
    {
        private readonly int _sectionOffset;

        internal NY45Address(int addrInByte,int sectionAbsOffset)
        {
            // Integer division truncates, so byte addresses 6 and 7 both give word 3.
            RomAddress = addrInByte/2;
            _sectionOffset = sectionAbsOffset/2;
        }

        #region IAddress Members

        public IAddress Advance(int step)
        {
            // RomAddress and the section offset are in words and go back through the byte
            // constructor, so both are doubled first (word 10 with step 2 becomes 12).
            return new NY45Address((RomAddress + step) * 2, _sectionOffset * 2);
        }

        public string GetText()
        {
            int v = RomAddress;
            // Only a positive offset is added: word 0x10 with offset 0x100 prints 0110, while a
            // zero or negative offset leaves 0010.
            if (_sectionOffset > 0)
            {
                v += _sectionOffset;
            }
            return string.Format("{0:X4}", v);
        }

        #endregion

        public int RomAddress { get; private set; }

        public override string ToString()
        {
            return GetText();
        }

        /// <summary>
        /// Equality and the hash use RomAddress alone, so two addresses in different sections with
        /// the same word value compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var address = obj as NY45Address;
            if (address == null)
                return false;
            return address.RomAddress == RomAddress;
        }

        public override int GetHashCode()
        {
            return RomAddress.GetHashCode();
        }
    }
}
