/*
 * Contributes no extra bytes to its bin file info chunk: Load is empty, Write returns 0 without
 * writing, and both constructors forward directly to the base class.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY9TBinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffNY9TBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
        {
        }

        internal QuanenoRiffNY9TBinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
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
