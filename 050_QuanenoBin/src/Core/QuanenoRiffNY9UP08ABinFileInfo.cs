/*
 * NY9UP08A voice information that adds no data of its own. Both constructors pass straight to the
 * base, Load reads nothing and Write reports 0 bytes written.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core;

// ReSharper disable once InconsistentNaming
internal class QuanenoRiffNY9UP08ABinFileInfo : absQuanenoRiffNyasmBinFileInfo
{
    public QuanenoRiffNY9UP08ABinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
    {
    }

    public QuanenoRiffNY9UP08ABinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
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
