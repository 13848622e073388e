/*
 * Reads a whole file as EV data and derives a checksum string from its bytes. It then builds the
 * file info from the chip body, checksum and client, and the RIFF info from the product details.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public class NX1DebugBinFile : IRiffBinFile
    {
        private static readonly QuanenoRiffFileInfo _info = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.Ex_BinFile), true, 1, 1);

        public BinFileLimitInfo LimitInfo { get; }
        public QuanenoRiffFileInfo QuanenoInfo { get; }
        public BinFileInfo BinFileInfo { get; }
        public byte[] EvData { get; set; }

        public NX1DebugBinFile(string filePath, string icbody, string client, AssemblyProductAttribute product = null, QuanenoRiffFileInfo.QuanenoRiffFileVersion version = null)
        {

            EvData = File.ReadAllBytes(filePath);

            // The bytes are summed into a uint and the low 24 bits are printed as six hex digits.
            // For example, bytes 0x10, 0xFF and 0x01 sum to 0x110 and give 000110.
            var sum = EvData.Aggregate<byte, uint>(0, (current, data) => current + data);

            BinFileInfo = new BinFileInfo(icbody, $"{sum & 0xFFFFFF:X6}", MaskRomManager.GetBody(icbody).Series, client);

            QuanenoInfo = new QuanenoRiffFileInfo(_info.FileType, _info.HasChunkEncrypt, 1, _info.EncryptVer, product, version);

        }
    }
}
