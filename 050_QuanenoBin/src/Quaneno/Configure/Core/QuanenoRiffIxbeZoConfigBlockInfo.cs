/*
 * Defines the IxbeZo variant of the NY5 config block, reporting ChipFamily.IxbeZo and version 3.
 * Its chip-specific part is three bytes: a test-mode flag, then the input pin code, then the
 * output pin code, read and written in that order. The post-read check is overridden to do
 * nothing.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Text;

namespace Quaneno.Configure.Core
{
    /// <summary>
    /// A.1.2.8 ny5+ 晶片支援配置區塊格式
    /// <br/>  A.1.2.8.1 chcp
    /// </summary>
    public class QuanenoRiffIxbeZoConfigBlockInfo : QuanenoRiffNY5ConfigBlockInfo
    {
        public QuanenoRiffIxbeZoConfigBlockInfo(MaskRomId id)
            : base(id)
        {

        }



        internal override FormatException ErrorMessageException => new FormatException("not a ny5+ config block format.");



        internal override ChipFamily ChipFamily => ChipFamily.IxbeZo;



        protected override void Initialization()
        {
            ConfigBlockInfoVer = 3;
        }
        /// <summary>
        /// Unlike the NY6 and NY7 blocks, these bytes are read whatever ConfigBlockInfoVer holds.
        /// </summary>
        protected override void ConfigBlockSerialize(BinaryReader reader)
        {

            //  package
            PackageTestMode = reader.ReadByte() != 0;
            PackageTestModeInputPin = PinTypeConverter.Convert(reader.ReadByte());
            PackageTestModeOutputPin = PinTypeConverter.Convert(reader.ReadByte());
        }
        protected override void ReadFinallyChecking()
        {
        }


        /// <summary>
        /// Returns the sum of the three write results. It must stay in step with the reading
        /// overload above.
        /// </summary>
        protected internal override long ConfigBlockSerialize(RiffFileWriter writer)
        {
            long newPos = 0;


            //  package
            newPos += writer.WriteValue8(PackageTestMode);
            newPos += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeInputPin));
            newPos += writer.WriteValue8(PinTypeConverter.Convert(PackageTestModeOutputPin));
            return newPos;
        }




        #region internal
        internal QuanenoRiffIxbeZoConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId)
            : base(reader, infoChunk, maskRomId)
        {

        }
        #endregion
    }



}
