/*
 * Covers a bin file info chunk whose only field of its own is the code size optimization flag,
 * which is present above format version 4.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffIxbeZoVirtualBinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffIxbeZoVirtualBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
        {
        }

        internal QuanenoRiffIxbeZoVirtualBinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
        {
        }

        /// <summary>
        /// Above format version 4, one byte is read and any nonzero value sets the flag. At version
        /// 4 or lower nothing is read, and the flag keeps its prior value.
        /// </summary>
        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
            if (NyasmBinFileInfo.NyasmBinFileFormatVer > 4)
                NyasmBinFileInfo.CodeSizeOptimization = reader.ReadByte() != 0;
        }

        protected override long Write(RiffFileWriter writer)
        {
            long length = 0;

            // The byte is written only above format version 4, matching what Load consumes.
            if (NyasmBinFileInfo.NyasmBinFileFormatVer > 4)
                length += writer.WriteValue8(NyasmBinFileInfo.CodeSizeOptimization);

            return length;
        }
    }
}
