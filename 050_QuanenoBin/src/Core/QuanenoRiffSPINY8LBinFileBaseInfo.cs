/*
 * Reads and writes the NY8L chunk body, which after the base version is only the maximum ROM size
 * as a UInt16. There is no ErrorObject override, so only the base version is checked after
 * loading.
 */
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffSPINY8LBinFileBaseInfo : AbstractQuanenoRiffSPIBinFileBaseInfo
    {        
        #region ConstructorFunction        
        public QuanenoRiffSPINY8LBinFileBaseInfo(QuanenoRiffSPINY8LBinFileInfo binFileInfo)
            : base(binFileInfo)
        {
        }
        public QuanenoRiffSPINY8LBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        {
        }
        #endregion

        #region Override
        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
            BinFileInfo.MaxRomSize = reader.ReadUInt16();
        }

        protected override long Write(RiffFileWriter writer)
        {
            // The writer's count is returned directly because this is the only field.
            return writer.WriteValue16(BinFileInfo.MaxRomSize);
        }
        #endregion
    }
}
