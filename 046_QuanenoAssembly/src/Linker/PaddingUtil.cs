/*
 * Produces a run of padding bytes by picking a padding section type from the ROM width and
 * serializing it through GetBytes with the given error collector.
 */
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Sections;

namespace Quaneno.Assembly.Linker
{
    internal class PaddingUtil
    {
        public static byte[] GetData(ILinkerErrorCollect ec, int size, RomWidth romWidth, int fillVal)
        {
            return CreatePaddingSection(size, romWidth, fillVal).GetBytes(ec);
        }

        private static ISection CreatePaddingSection(int padding, RomWidth romWidth, int fillVal)
        {
            if (romWidth == RomWidth.TwoByte)
            {
                return new WordPaddingSection(padding, (ushort)fillVal);
            }
            if (romWidth == RomWidth.OneByte)
            {
                return new BytePaddingSection(padding, (byte)fillVal);
            }
            // Any RomWidth other than OneByte or TwoByte ends here with NotImplementedException.
            throw new System.NotImplementedException("need set rom_width");
        }
    }
}
