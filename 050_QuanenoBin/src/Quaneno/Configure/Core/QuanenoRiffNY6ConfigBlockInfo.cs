/*
 * Defines the NY6 config block, version 2, whose chip part holds the package test settings and a
 * recommended mask part. Reading is gated by version: above 0 it reads three package bytes, and
 * above 1 a length-prefixed UTF-8 name that MaskRomManager resolves to a MaskRomId. Writing always
 * emits both parts.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Text;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// A.1.2.5 ny6 晶片支援配置區塊格式
    /// </summary>
    public class QuanenoRiffNY6ConfigBlockInfo : QuanenoRiffAbstractConfigBlockInfo
    {

        #region Test Controller
        public bool PackageTestMode { get; set; }
        public PinType PackageTestModeInputPin { get; set; } = PinType.PA0;
        public PinType PackageTestModeOutputPin { get; set; } = PinType.PA0;
        #endregion
        #region 建議工廠
        public MaskRomId RecommendMaskPN { get; set; } = MaskRomId.UNKNOWN;
        #endregion

        public QuanenoRiffNY6ConfigBlockInfo(MaskRomId id)
            : base(id)
        {

        }



        #region abstract
        internal override FormatException ErrorMessageException => new FormatException("not a ny6 config block format.");
        internal override ChipFamily ChipFamily => ChipFamily.NY6;
        protected override void Initialization()
        {
            ConfigBlockInfoVer = 2;
        }
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {
            // A version 0 block reads nothing here and keeps the defaults false, PA0, PA0 and
            // UNKNOWN.
            if (ConfigBlockInfoVer > 0)
            {
                PackageTestMode = reader.ReadByte() != 0;
                PackageTestModeInputPin = PinTypeConverter.Convert(reader.ReadByte());
                PackageTestModeOutputPin = PinTypeConverter.Convert(reader.ReadByte());
            }
            if (ConfigBlockInfoVer > 1)
            {
                // An Int32 byte count precedes the UTF-8 name.
                string body = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                RecommendMaskPN = MaskRomManager.GetBody(body).Id;
            }
        }
        protected override void ReadFinallyChecking()
        {
        }



        /// <summary>
        /// Both parts are written regardless of ConfigBlockInfoVer, so the bytes follow the version
        /// 2 layout whatever version was read.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long newPos = 0;
            // package
            newPos += writer.WriteValue8(PackageTestMode);
            newPos += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeInputPin));
            newPos += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeOutputPin));
            // The id's description is the name the reader passes to MaskRomManager.GetBody, so a
            // round trip depends on that lookup finding it. For example, a 6-byte name adds the
            // Int32 6 plus six bytes, which makes 13 bytes with the package part.
            var maskNameBytes = Encoding.UTF8.GetBytes(RecommendMaskPN.GetDescription());
            newPos += writer.WriteValue32(maskNameBytes.Length);
            newPos += writer.Write(maskNameBytes, 0, maskNameBytes.Length);
            return newPos;
        }
        #endregion



        #region internal
        internal QuanenoRiffNY6ConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId)
            : base(reader, infoChunk, maskRomId)
        {

        }
        #endregion
    }
}
