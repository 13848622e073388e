/*
 * Adds no fields of its own to a bin file info chunk: Load consumes no bytes, Write writes none
 * and returns 0, and both constructors pass straight to the base class.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY5BinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffNY5BinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
        {
        }

        internal QuanenoRiffNY5BinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
        {
        }

        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        protected override long Write(RiffFileWriter writer)
        {
            return 0;
        }
    }
}
