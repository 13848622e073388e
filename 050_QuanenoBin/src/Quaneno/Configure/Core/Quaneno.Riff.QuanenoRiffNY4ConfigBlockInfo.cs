/*
 * Config block for the NY4 family holding a package test-mode flag and its input and output pins.
 * The three bytes are read only when the version is above 0, and the default version is 2.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using System;
    using System.IO;
    public class QuanenoRiffNY4ConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        public bool PackageTestMode { get; set; }
        public PinType PackageTestModeInputPin { get; set; } = PinType.PA0;
        public PinType PackageTestModeOutputPin { get; set; } = PinType.PA0;
        public QuanenoRiffNY4ConfigBlockInfo(MaskRomId id) : base(id) { }
        internal override FormatException ErrorMessageException => new FormatException("not a ny4 config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NY4;
        protected override void Initialization()
        {
            this.ConfigBlockInfoVer = 2;
        }
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            // At version 0 the payload is empty, so the flag stays false and both pins stay PA0.
            if (ConfigBlockInfoVer > 0)
            {
                // Any nonzero byte is true here, while the NX1 reads accept only 1.
                PackageTestMode = reader.ReadByte() != 0;
                PackageTestModeInputPin = PinTypeConverter.Convert(reader.ReadByte());
                PackageTestModeOutputPin = PinTypeConverter.Convert(reader.ReadByte());
            }
        }
        protected override void ReadFinallyChecking() { }
        /// <summary>
        /// Writes all three bytes without checking the version.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long length = 0;
            length += writer.WriteValue8(PackageTestMode);
            length += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeInputPin));
            length += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeOutputPin));
            return length;
        }
        internal QuanenoRiffNY4ConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }
    }
}
