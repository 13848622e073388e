/*
 * NY8E variant of the RIFF Nyasm bin file info: both constructors hand off to the base class, Load
 * reads nothing from the info chunk, and Write emits nothing and returns 0.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffNY8EBinFileInfo : absQuanenoRiffNyasmBinFileInfo
    {

        #region Constructor
        internal QuanenoRiffNY8EBinFileInfo(NyasmBinFileInfo nyasmBinFileInfo) : base(nyasmBinFileInfo)
        {

        }

        internal QuanenoRiffNY8EBinFileInfo(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk)
        {
        }
        #endregion

        #region Method
        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
        }

        protected override long Write(RiffFileWriter writer)
        {
            return 0;
        }
        #endregion
    }
}
