using System.Text;

namespace Quaneno.QFile
{
    /// <summary>
    /// Four-character codes of RIFF-style files, worked out as the multimedia I/O library does.
    /// </summary>
    internal static class RiffFormatInterop
    {
        /// <summary>
        /// Flag that upper-cases the code's characters.
        /// </summary>
        private const int MMIO_TOUPPER = 0x0010;

        /// <summary>
        /// The first four characters of the text as a little-endian code, padded with spaces: for
        /// example "PICT" gives 0x54434950 and "ab" gives the code of "ab  ".
        /// </summary>
        public static int mmioStringToFOURCC(string sz, int wFlags)
        {
            string text = (sz ?? string.Empty).PadRight(4, ' ').Substring(0, 4);
            if ((wFlags & MMIO_TOUPPER) != 0)
            {
                text = text.ToUpperInvariant();
            }
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            return bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24);
        }
    }
}
