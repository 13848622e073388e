/*
 * Defines the VALRATRA config block, version 1, whose chip part is three bytes: a test-mode flag
 * and the input and output pin codes. The reader takes these bytes only for versions above 0, the
 * writer always emits them, and the post-read check does nothing.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.IO;
using System.Text;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// A.1.2.9 valratra 晶片支援配置區塊格式
    /// </summary>
    public class QuanenoRiffNY7ConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {


        #region Test Controller
        /// <summary>
        /// Stored as one byte; any nonzero value reads as true.
        /// </summary>
        public bool PackageTestMode { get; set; }
        public PinType PackageTestModeInputPin { get; set; } = PinType.PA0;
        public PinType PackageTestModeOutputPin { get; set; } = PinType.PA0;
        #endregion


        public QuanenoRiffNY7ConfigBlockInfo(MaskRomId id)
            : base(id)
        {

        }



        internal override FormatException ErrorMessageException => new FormatException("not a valratra config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.VALRATRA;
        protected override void Initialization()
        {
            // Version 1 is the only VALRATRA layout here: three package bytes.
            ConfigBlockInfoVer = 1;
        }
        /// <summary>
        /// For version 0, nothing is read and the properties keep false, PA0 and PA0.
        /// </summary>
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            if (ConfigBlockInfoVer > 0)
            {
                PackageTestMode = reader.ReadByte() != 0;
                PackageTestModeInputPin = PinTypeConverter.Convert(reader.ReadByte());
                PackageTestModeOutputPin = PinTypeConverter.Convert(reader.ReadByte());
            }
        }
        protected override void ReadFinallyChecking()
        {
        }






        /// <summary>
        /// Must write in the reader's order. Returns the sum of the three write results.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long newPos = 0;
            // package
            newPos += writer.WriteValue8(PackageTestMode);
            newPos += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeInputPin));
            newPos += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeOutputPin));
            return newPos;
        }






        #region internal
        /// <summary>
        /// Used when loading; parsing goes through the base constructor with the chunk and the mask
        /// id.
        /// </summary>
        internal QuanenoRiffNY7ConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId)
            : base(reader, infoChunk, maskRomId)
        {

        }
        #endregion
    }
}
