/*
 * Reads and writes the NY7 chunk body, which after the base version holds only the alignment
 * switch as one byte and the maximum ROM size as a UInt16. Load and Write keep that order, and
 * ErrorObject adds both fields to the check run after loading.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffSPINY7BinFileBaseInfo : AbstractQuanenoRiffSPIBinFileBaseInfo
    {        
        #region ConstructorFunction        
        public QuanenoRiffSPINY7BinFileBaseInfo(QuanenoRiffSPINY7BinFileInfo binFileInfo)
            : base(binFileInfo)
        {
        }
        public QuanenoRiffSPINY7BinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        {
        }
        #endregion

        #region Override
        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
            // Any nonzero byte is taken as Enabled.
            BinFileInfo.Alignment = (reader.ReadByte() != 0 ? SwitchType.Enabled : SwitchType.Disabled);
            BinFileInfo.MaxRomSize = reader.ReadUInt16();
        }

        protected override long Write(RiffFileWriter writer)
        {
            long streamLength = 0;
            streamLength += writer.WriteValue8(BinFileInfo.Alignment == SwitchType.Enabled);
            streamLength += writer.WriteValue16(BinFileInfo.MaxRomSize);
            // Returns the writer's counts for the two fields; the base Serialize adds the version.
            return streamLength;
        }

        protected override object[] ErrorObject
        {
            get
            {
                var objs = base.ErrorObject.ToList();
                objs.Add(BinFileInfo.Alignment);
                objs.Add(BinFileInfo.MaxRomSize);
                return objs.ToArray();
            }
        }
        #endregion
    }
}
