/*
 * Adds nothing to its bin file info chunk beyond the base class: Load leaves the reader untouched,
 * Write returns 0, and both constructors hand straight to the base.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY8BinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        internal QuanenoRiffNY8BinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
        {
        }

        internal QuanenoRiffNY8BinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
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
