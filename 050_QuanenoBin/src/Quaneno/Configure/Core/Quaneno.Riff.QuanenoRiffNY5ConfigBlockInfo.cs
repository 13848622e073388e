/*
 * Config block for the NY5 family. It has the NY4-style test-mode flag and pins when the version
 * is above 0, plus a recommended mask part number when the version is above 1. The part number is
 * stored as an Int32 byte count followed by that many UTF-8 bytes. The default version is 2.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.IO;
    using System.Text;
    public class QuanenoRiffNY5ConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {
        public bool PackageTestMode { get; set; }
        public PinType PackageTestModeInputPin { get; set; } = PinType.PA0;
        public PinType PackageTestModeOutputPin { get; set; } = PinType.PA0;
        public MaskRomId RecommendMaskPN { get; set; } = MaskRomId.UNKNOWN;
        public QuanenoRiffNY5ConfigBlockInfo(MaskRomId id) : base(id) { }
        internal override FormatException ErrorMessageException => new FormatException("not a ny5 config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NY5;
        protected override void Initialization()
        {
            this.ConfigBlockInfoVer = 2;
        }
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            if (ConfigBlockInfoVer > 0)
            {
                PackageTestMode = reader.ReadByte() != 0;
                PackageTestModeInputPin = PinTypeConverter.Convert(reader.ReadByte());
                PackageTestModeOutputPin = PinTypeConverter.Convert(reader.ReadByte());
            }
            if (ConfigBlockInfoVer > 1)
            {
                // Reads the byte count, then that many bytes, decodes them as UTF-8 and resolves
                // the text through MaskRomManager.GetBody to keep only the Id.
                RecommendMaskPN = MaskRomManager.GetBody(Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()))).Id;
            }
        }
        protected override void ReadFinallyChecking() { }
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long length = 0;
            length += writer.WriteValue8(PackageTestMode);
            length += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeInputPin));
            length += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeOutputPin));
            // Writes the id's description text, which the read passes back to GetBody. A round
            // trip therefore needs GetBody to resolve that description to the same id.
            var maskRomIdString = Encoding.UTF8.GetBytes(this.RecommendMaskPN.GetDescription());
            length += writer.WriteValue32(maskRomIdString.Length);
            length += writer.Write(maskRomIdString, 0, maskRomIdString.Length);
            return length;
        }
        internal QuanenoRiffNY5ConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : base(reader, infoChunk, maskRomId) { }
    }
}
