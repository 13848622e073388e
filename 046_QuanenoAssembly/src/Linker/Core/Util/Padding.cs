/*
 * Produces the bytes for a run of fill data. It picks a word-wide or byte-wide padding section
 * according to ROM width and serializes it with the error collector stored at construction.
 */
using Quaneno.Assembly.Linker.Core.Sections;

namespace Quaneno.Assembly.Linker.Core.Util
{
    internal class Padding
    {
        private readonly ILinkerErrorCollect _ec;

        public Padding(ILinkerErrorCollect ec)
        {
            _ec = ec;
        }

        public byte[] GetData(int size, RomWidth romWidth, int fillVal)
        {
            var section = CreatePaddingSection(size, romWidth, fillVal);
            return section.GetBytes(_ec);
        }

        private ISection CreatePaddingSection(int padding, RomWidth romWidth, int fillVal)
        {
            if (romWidth == RomWidth.TwoByte)
            {
                // fillVal is cut to 16 bits here and to 8 bits below, so 0x1FF fills words with
                // 0x01FF and bytes with 0xFF; any other width throws NotImplementedException.
                return new WordPaddingSection(padding, (ushort)fillVal);
            }

            if (romWidth == RomWidth.OneByte)
            {
                return new BytePaddingSection(padding, (byte)fillVal);
            }

            throw new System.NotImplementedException("need set rom_width");
        }
    }
}
