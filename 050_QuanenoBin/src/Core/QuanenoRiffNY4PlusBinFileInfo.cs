/*
 * Reads and writes the NY4+ part of a RIFF info chunk. The part holds a single byte for the
 * code-size-optimization flag, present only above format version 4.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY4PlusBinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffNY4PlusBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo)
            : base(nyasmBinFileInfo)
        { }

        internal QuanenoRiffNY4PlusBinFileInfo(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        { }

        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
            // For format version 4 or lower nothing is consumed from the reader, and the flag
            // keeps whatever value NyasmBinFileInfo already held.
            if (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 4)
            {
                NyasmBinFileInfo.CodeSizeOptimization = reader.ReadByte() != 0;
            }
        }

        /// <summary>
        /// Writes the flag only above format version 4, as Load reads it.
        /// </summary>
        protected override long Write(RiffFileWriter writer)
        {
            var size = 0L;

            if (this.NyasmBinFileInfo.NyasmBinFileFormatVer > 4)
            {
                size += writer.WriteValue8(NyasmBinFileInfo.CodeSizeOptimization);
            }

            // Is 0 for format version 4 or lower, or the single byte's size otherwise.
            return size;
        }
    }
}
