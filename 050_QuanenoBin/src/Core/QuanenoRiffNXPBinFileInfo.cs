/*
 * RIFF info record for NXP bin files, built either from an NyasmBinFileInfo or from a reader and
 * its info chunk; both paths are handled by the base class.
 */
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Bin.Core
{
    // 20160613
    // 不可隨意更改欄位及方法 會影響元件相容
    internal class QuanenoRiffNXPBinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {
        // 20160613
        // 不可隨意更改欄位及方法 會影響元件相容
        internal QuanenoRiffNXPBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo)
            : base(nyasmBinFileInfo)
        {

        }

        internal QuanenoRiffNXPBinFileInfo(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        {

        }

        /// <summary>
        /// Reads no further fields from the chunk.
        /// </summary>
        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        // 20160613
        // 不可隨意更改欄位及方法 會影響元件相容
        protected override long Write(RiffFileWriter writer)
        {
            // Writes nothing and reports 0.
            return 0;
        }
    }
}
