/*
 * Holds an absolute ROM address already counted in words, with no section offset; its text is the
 * word value as at least four uppercase hex digits, such as 0x2A giving 002A.
 */
#region Imports


#endregion

namespace Quaneno.Assembly.Asm.NY45
{
    internal class Ny45AbsAddress : IAddress
    {
        #region IAddress Members

        public IAddress Advance(int step)
        {
            return new Ny45AbsAddress(RomAddress + 1);
        }

        public int RomAddress { get; private set; }

        #endregion

        public Ny45AbsAddress(int addrInWord)
        {
            RomAddress = addrInWord;
        }

        public string GetText()
        {
            return ToString();
        }

        public override string ToString()
        {
            return string.Format("{0:X4}", RomAddress);
        }
    }
}
