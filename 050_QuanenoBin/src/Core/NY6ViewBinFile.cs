/*
 * Builds the NY6 view of a bin file: the chip identity, an OTP image aligned to 16 bytes, an
 * unpadded EV image, and the checks that turn an image into a buffer for a chosen OTP part or EV
 * board. A constructor sets Chip. The Set methods build the images, and the Get methods pass them
 * to a modify object whose Execute gives the result. The Convert methods add option entries from
 * the QCode and config blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.Core;
using Quaneno.Configure.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Tools;
using Quaneno.Util;
using System.Text.RegularExpressions;

namespace Quaneno.Bin.Core
{
    internal class NY6ViewBinFile : OTPMicronsViewBinFile
    {
        #region CONSTANTS
        /// <summary>
        /// Alignment unit in bytes, shared by SetOtpBuffer and GetOtpBufferSize.
        /// </summary>
        protected const int Padding = 16;
        #endregion

        #region CONSTRUCITON
        /// <summary>
        /// Chooses Chip the same way as the NY5 view: an OTP chip when OtpManager knows the name,
        /// else a mask-ROM chip.
        /// </summary>
        internal NY6ViewBinFile(MicronsPastBinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != OtpId.Unknown
                    ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.ChipSeries, binFileReader.BinFileInfo.Chip)
                    : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, null);
        }

        internal NY6ViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != OtpId.Unknown
                    ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip)
                    : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, null);
        }
        #endregion

        public override bool IsSupportOtp { get { return true; } }
        public override bool IsSupportRollingCode
        {
            get
            {
                if (OtpBuffer == null) return false;

                // Uses the same rule as the NY5 view, applied to bytes 28 to 31.
                return BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x03FF03FF
                         || BitConverter.ToUInt32(new byte[] { OtpBuffer[28], OtpBuffer[29], OtpBuffer[30], OtpBuffer[31] }, 0) == 0x00000000;
            }
        }

        #region OverrideMethod
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Allowed targets are the NY6T0xx family minus ids whose description matches NY6P,
            // three characters and a trailing A. An NY6P511 chip instead allows only its own OTP
            // part.
            Otp[] otpBodies = OtpManager.GetBodies(ChipFamily.NY6T0xx).Where(otp => !Regex.IsMatch(otp.Id.GetDescription(), @"^NY6P.{3}A$")).ToArray();

            if (Chip.ChipSeries == ChipSeries.NY6P511)
                otpBodies = new[] { OtpManager.GetBody(Chip.OtpPN) };

            if (otpBodies.All(otp => otp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string> { { "OTP_ID", ((OtpId)id).GetDescription() ?? "" } });
            }

            if (OtpBuffer == null) return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
            // An image larger than the target's ROM is refused. Execute below has no catch, so its
            // exceptions reach the caller.
            if (OtpManager.GetBody(id, revision).RomSizeInByte < OtpBuffer.Length)
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);

            absOtpModify modify = GetOtpModify(id, revision, config);

            modify.Execute();

            return new BinBufferResult(modify.OtpBuffer);        
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Only the EV id whose numeric value is 15 is accepted, and no revision is checked.
            if ((int)id != 15)
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB);

            if (EvBuffer == null)
                SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer);

            absEvModify evModify = GetEvModify(id, revision, config);

            evModify.Execute();

            return new BinBufferResult(evModify.EvBuffer);
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            // No padding or masking is applied to the EV image.
            EvBuffer = new WordBuffer(buffer);
        }

        public override void SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer = new NY6OtpBuffer(buffer, Padding, 0x0000, null); //NY6S is not support OTP Otpion, padding using to align Bank3's Stop bit. 

            if (buffer.Length % Padding != 0)
            {
                // Takes the last complete word, skipping a lone odd byte, and keeps its top six
                // bits. Bytes 0x34, 0x12 read as 0x1234 on a little-endian machine and give
                // 0x1000.
                ushort lockWord = (ushort)(BitConverter.ToUInt16(buffer.ToList().GetRange((int)(buffer.Length % 2 != 0 ? buffer.Length - 3 : buffer.Length - 2),2).ToArray(),0) & 0xFC00);
                long paddedSize = Padding - buffer.Length % Padding; //Padding size

                // With an odd length, index buffer.Length completes the last word and gets the
                // padding high byte.
                if (buffer.Length % 2 != 0) OtpBuffer[buffer.Length] = (byte)((lockWord >> 8) | 0x03);

                // Each padded word is 0xFF low with the kept high bits plus 0x03 high. For a
                // length of 30 and lock word 0x1000, index 30 gets 0xFF and index 31 gets 0x13.
                for (long i = buffer.Length + (buffer.Length % 2 == 0 ? 0 : 1); i < buffer.Length + paddedSize; ++i) //Padding
                {
                    OtpBuffer[i] = i % 2 != 0 ? (byte)((lockWord >> 8) | 0x03) : (byte)0xFF;
                }
            }
        }

        public override long GetOtpBufferSize
        {
            get
            {
                BinBufferResult result = GetRawData(RawDataType.Ev);
                // Rounds the raw EV length up to a multiple of 16; 100 bytes gives 112, and the
                // size is 0 when the read fails.
                return result.Ok ? result.Buffer.Length + (result.Buffer.Length % Padding == 0 ? 0 : Padding - result.Buffer.Length % Padding) : 0;
            }
        }
        #endregion

        #region ConvertMethod
        internal bool Convert(QuanenoRiffNY6QCodeInformation qCodeInfo)
        {
            try
            {
                // Adds the tool id only once. If an exception occurs, false is returned and the
                // earlier changes stay.
                if (!ApplicationIds.Contains(ToolId.QuanenoIDE_ST))
                    ApplicationIds.Add(ToolId.QuanenoIDE_ST);

                //OptionList add
                Option.Add(OptionItem.QCode_LDOSetting, qCodeInfo.LDOSetting, (int)QuanenoRiffNY6QCodeInformation.LDOConverter.Convert(qCodeInfo.LDOSetting));

                return true;
            }
            catch
            {
                return false;
            }
        }

        internal bool Convert(QuanenoRiffNY6ConfigBlockInfo configBlockInfo)
        {
            try
            {
                // Nothing is added if the base conversion fails. A true PackageTestMode flag is
                // stored as SwitchType.OFF with raw value 1.
                if (!base.Convert(configBlockInfo))
                    return false;

                //OptionList add
                Option.Add(OptionItem.PackageTestMode, new Option<SwitchType>(configBlockInfo.PackageTestMode ? SwitchType.OFF : SwitchType.ON, configBlockInfo.PackageTestMode ? 1 : 0));
                Option.Add(OptionItem.PackageTestMode_InputPin, new Option<PinType>(configBlockInfo.PackageTestModeInputPin, (int)QuanenoRiffNY6ConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeInputPin)));
                Option.Add(OptionItem.PackageTestMode_OutputPin, new Option<PinType>(configBlockInfo.PackageTestModeOutputPin, (int)QuanenoRiffNY6ConfigBlockInfo.PinTypeConverter.Convert(configBlockInfo.PackageTestModeOutputPin)));

                if (configBlockInfo.RecommendMaskPN != MaskRomId.Invalid)
                    Option.Add(OptionItem.RecommendedIC, configBlockInfo.RecommendMaskPN.GetDescription());

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
