using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Reads and writes the IxbeZo base fields of the "spii" chunk: frame rate, time base,
    /// alignment and maximum ROM size.
    /// </summary>
    internal class QuanenoRiffSPIIxbeZoBinFileBaseInfo : AbstractQuanenoRiffSPIBinFileBaseInfo
    {

        public QuanenoRiffSPIIxbeZoBinFileBaseInfo(QuanenoRiffSPIIxbeZoBinFileInfo binFileInfo)
            : base(binFileInfo)
        {
        }

        public QuanenoRiffSPIIxbeZoBinFileBaseInfo(BinaryReader reader, RiffChunk infoChunk)
            : base(reader, infoChunk)
        {

        }

        /// <summary>
        /// Appends the four IxbeZo fields to the base error values, in the same order they are
        /// stored.
        /// </summary>
        protected override object[] ErrorObject
        {
            get
            {
                var errorObjects = base.ErrorObject.ToList();

                errorObjects.Add(BinFileInfo.FrameRate);
                errorObjects.Add(BinFileInfo.TimeBase);
                errorObjects.Add(BinFileInfo.Alignment);
                errorObjects.Add(BinFileInfo.MaxRomSize);

                return errorObjects.ToArray();
            }
        }

        /// <summary>
        /// Field order and widths must match Write: 1-byte frame rate, 4-byte time base, 1-byte
        /// alignment flag, 2-byte max ROM size, 8 bytes in all.
        /// </summary>
        protected override void Load(BinaryReader reader, RiffChunk infoChunk)
        {
            BinFileInfo.FrameRate = reader.ReadByte();
            BinFileInfo.TimeBase = reader.ReadInt32();
            // Any nonzero byte reads as Enabled, so only 0 and 1 survive a round trip unchanged.
            BinFileInfo.Alignment = (reader.ReadByte() != 0) ? SwitchType.Enabled : SwitchType.Disabled;
            BinFileInfo.MaxRomSize = reader.ReadUInt16();
        }

        /// <summary>
        /// Returns the byte count of these fields, 1 + 4 + 1 + 2 = 8.
        /// </summary>
        protected override long Write(RiffFileWriter writer)
        {
            return writer.WriteValue8(BinFileInfo.FrameRate) +
                   writer.WriteValue32(BinFileInfo.TimeBase) +
                   writer.WriteValue8(BinFileInfo.Alignment == SwitchType.Enabled) +
                   writer.WriteValue16(BinFileInfo.MaxRomSize);
        }
    }
}
