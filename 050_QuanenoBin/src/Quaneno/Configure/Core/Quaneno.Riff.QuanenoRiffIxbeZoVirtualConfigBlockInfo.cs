/*
 * Config block for the NY5P family that reuses the NY4 properties and pin converter but has its
 * own defaults and read rule. The payload is three bytes: the test-mode flag, the input pin and
 * the output pin. The read is not gated on the version, and the default version is 0.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using System;
    using System.IO;
    public class QuanenoRiffIxbeZoVirtualConfigBlockInfo : QuanenoRiffNY4ConfigBlockInfo
    {
        public QuanenoRiffIxbeZoVirtualConfigBlockInfo(MaskRomId id) : base(id) { }
        internal override FormatException ErrorMessageException => new FormatException("not a ny5+ virtual config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NY5P;
        /// <summary>
        /// Overrides the NY4 default, so new blocks of this kind carry version 0.
        /// </summary>
        protected override void Initialization()
        {
            this.ConfigBlockInfoVer = 0;
        }
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            // Unlike the NY4 read there is no version check, so all three bytes are read even at
            // version 0, matching the writer.
            PackageTestMode = reader.ReadByte() != 0;
            PackageTestModeInputPin = PinTypeConverter.Convert(reader.ReadByte());
            PackageTestModeOutputPin = PinTypeConverter.Convert(reader.ReadByte());
        }
        protected override void ReadFinallyChecking() { }
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long length = 0;
            length += writer.WriteValue8(PackageTestMode);
            length += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeInputPin));
            length += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeOutputPin));
            return length;
        }
        internal QuanenoRiffIxbeZoVirtualConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }
    }
}
