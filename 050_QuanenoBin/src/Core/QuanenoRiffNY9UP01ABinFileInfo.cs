/*
 * NY9UP01A voice information that adds no data of its own. Both constructors pass straight to the
 * base, Load reads nothing and Write reports 0 bytes.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core;

internal class QuanenoRiffNY9UP01ABinFileInfo : absQuanenoRiffNyasmBinFileInfo
{
    public QuanenoRiffNY9UP01ABinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
    {
    }

    public QuanenoRiffNY9UP01ABinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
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
