/*
 * Gives its bin file info chunk nothing beyond what the base class handles: Load reads no bytes,
 * Write writes none and reports 0, and both constructors simply forward.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY6BinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffNY6BinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
        {
        }

        internal QuanenoRiffNY6BinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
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
