/*
 * Builds a chip probing image for a target OTP, made of the OTP buffer for the requested revision
 * followed by an EEPROM area sized from that body's mask ROM entry. Execute gets the OTP buffer
 * and then chooses the EEPROM bytes: the file's EEPROM raw data, 0xFF fill, or zeros. It joins
 * both parts and writes them to the output path. A failed OTP buffer or any exception returns
 * false.
 */
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class ExportTaiwanChipProbingFileAction : IBinFileAction<bool>
    {
        protected IBinFile BinFile { get; }

        protected string OutFilePath { get; }

        protected OtpId TargetOtp { get; }

        protected ChipRevision TargetRevision { get; }

        protected IConfigData ConfigData { get; }

        #region constructor
        internal ExportTaiwanChipProbingFileAction(IBinFile binFile, string outFilePath, OtpId targetOtp, ChipRevision targetRevision, IConfigData configData)
        {
            this.BinFile = binFile;
            this.TargetOtp = targetOtp;
            this.TargetRevision = targetRevision;
            this.OutFilePath = outFilePath;
            // When no config data is given, one built from the bin file itself is used.
            this.ConfigData = configData ?? new ConfigData(binFile);
        }
        #endregion

        #region Public 成員函式
        /// <summary>
        /// 執行 Action
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            try
            {
                // Revision B0 uses the overload without a revision argument; every other revision
                // is passed through explicitly.
                BinBufferResult getOtpBufferResult = this.TargetRevision == ChipRevision.B0 ? this.BinFile.GetOtpBuffer(this.TargetOtp, this.ConfigData) : this.BinFile.GetOtpBuffer(this.TargetOtp, this.TargetRevision, this.ConfigData);
                if (!getOtpBufferResult.Ok)
                {
                    return false;
                }

                // The size is zero when the body's mask ROM is not a MicronMaskRomBase or is not
                // found, and the image is then the OTP buffer alone.
                int eepromSizeInByte = (MaskRomManager.GetBody(EnumEx.GetDescription(this.TargetOtp)) as MicronMaskRomBase)?.EEPROMSizeInByte ?? 0;
                byte[] eepromData = new byte[eepromSizeInByte];
                if (eepromSizeInByte != 0)
                {
                    Option<bool> supportOption;
                    // When the file supports EEPROM packing, its EEPROM raw data is copied only if
                    // its length equals the EEPROM size exactly; otherwise the area stays all
                    // zeros (for example, 256 bytes expected but 128 present). When the option is
                    // missing or false, the area is filled with 0xFF.
                    if (this.BinFile.TryGetOption(OptionItem.SupportEEPROMPackBinFile, out supportOption) &&
                        supportOption.Value)
                    {
                        var rawDataResult = this.BinFile.GetRawData(RawDataType.EEPROM);
                        if (rawDataResult.Ok && eepromSizeInByte == rawDataResult.Buffer.Length)
                        {
                            Buffer.BlockCopy(rawDataResult.Buffer.ToArray(), 0, eepromData, 0, eepromSizeInByte);
                        }
                    }
                    else
                    {
                        eepromData = Enumerable.Repeat<byte>(0xFF, eepromSizeInByte).ToArray();
                    }
                }

                int otpBufferLength = (int)getOtpBufferResult.Buffer.Length;
                // For example, a 0x8000-byte OTP buffer with 256 EEPROM bytes gives a 0x8100-byte
                // file with the EEPROM data starting at offset 0x8000.
                byte[] buffer = new byte[otpBufferLength + eepromSizeInByte];
                Buffer.BlockCopy(getOtpBufferResult.Buffer.ToArray(), 0, buffer, 0, otpBufferLength);
                Buffer.BlockCopy(eepromData, 0, buffer, otpBufferLength, eepromSizeInByte);
                File.WriteAllBytes(this.OutFilePath, buffer);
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
