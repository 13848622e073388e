using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffIxbeZoBinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffIxbeZoBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
        {
        }

        internal QuanenoRiffIxbeZoBinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
        {
        }

        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
            // The code-size byte exists only when the format version is above 4; any nonzero value
            // reads as true.
            if (NyasmBinFileInfo.NyasmBinFileFormatVer > 4)
                NyasmBinFileInfo.CodeSizeOptimization = reader.ReadByte() != 0;
        }

        protected override long Write(RiffFileWriter writer)
        {
            long length = 0;

            // Written as a single byte above format version 4, as Load reads it, and the returned
            // 1 is added to the chunk length by the caller.
            if (NyasmBinFileInfo.NyasmBinFileFormatVer > 4)
                length += writer.WriteValue8(NyasmBinFileInfo.CodeSizeOptimization);

            return length;
        }
    }
}
