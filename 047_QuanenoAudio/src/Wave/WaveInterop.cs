using System.Text;

namespace Quaneno.Audio.Wave
{
    /// <summary>
    /// Four-character codes of RIFF chunk ids.
    /// </summary>
    internal static class WaveInterop
    {
        private const int MMIO_TOUPPER = 0x0010;

        /// <summary>
        /// Packs the first four characters of the text into a little-endian code, padded with
        /// spaces as mmioStringToFOURCC does; "fmt" gives the code of "fmt ".
        /// </summary>
        internal static int mmioStringToFOURCC(string sz, int wFlags)
        {
            var fourCharacters = (sz ?? string.Empty).PadRight(4).Substring(0, 4);
            if ((wFlags & MMIO_TOUPPER) != 0)
            {
                fourCharacters = fourCharacters.ToUpperInvariant();
            }

            var bytes = Encoding.ASCII.GetBytes(fourCharacters);
            return bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24);
        }
    }
}
