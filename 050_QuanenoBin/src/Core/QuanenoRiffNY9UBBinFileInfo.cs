using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core;

/// <summary>
///     NY9UB voice information.
/// </summary>
internal class QuanenoRiffNY9UBBinFileInfo : absQuanenoRiffNyasmBinFileInfo
{
    /// <summary>
    ///     Serialize construct function.
    /// </summary>
    /// <param name="nyasmBinFileInfo">Nyasm voice information.</param>
    internal QuanenoRiffNY9UBBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
    {
    }

    /// <summary>
    ///     Deserialize construct function.
    /// </summary>
    internal QuanenoRiffNY9UBBinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
    {
    }

    /// <inheritdoc />
    protected override void Load(BinaryReader reader, RiffChunk infoChunk)
    {
    }

    /// <inheritdoc />
    protected override long Write(RiffFileWriter writer)
    {
        // NY9UB has no voice-information fields of its own, so nothing is written and the count of
        // bytes written is 0.
        return 0;
    }
}
