using System.IO;
using Quaneno.Core;

namespace Quaneno.Bin.Core;

/// <summary>
///     NY9UA voice information.
/// </summary>
internal class QuanenoRiffNY9UABinFileInfo : absQuanenoRiffNyasmBinFileInfo
{
    /// <summary>
    ///     Serialize construct function.
    /// </summary>
    /// <param name="nyasmBinFileInfo">Nyasm voice information.</param>
    internal QuanenoRiffNY9UABinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
    {
    }

    /// <summary>
    ///     Deserialize construct function.
    /// </summary>
    internal QuanenoRiffNY9UABinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
    {
    }

    /// <inheritdoc />
    protected override void Load(BinaryReader reader, RiffChunk infoChunk)
    {
    }

    /// <inheritdoc />
    protected override long Write(RiffFileWriter writer)
    {
        // NY9UA has no voice-information fields of its own, so nothing is written and the count of
        // bytes written is 0.
        return 0;
    }
}
