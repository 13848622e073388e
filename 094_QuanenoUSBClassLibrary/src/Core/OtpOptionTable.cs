/*
 * Builds, for each licensed OTP whose trim tolerances match the current OTP, a record holding an
 * option byte range copied from its buffer and a mask checksum, and can later blank that range in
 * a buffer. The constructor picks a fixed layout for the PL14 family or a flexible layout for
 * every other family. Both layouts set OptionStartAddress and OptionSize, fill OtpOptionInfos and
 * set Success only on reaching the end. An early return leaves Success false.
 * ChangeOtpBufferMaskOption reads the range that the constructor left behind.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.IO;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary.Core
{
    class OtpOptionTable {
        /// <summary>
        /// Filled by Add, so a candidate key that compares equal to one already stored makes Add
        /// throw.
        /// </summary>
        internal Dictionary<Otp, OtpOptionInfo> OtpOptionInfos = new Dictionary<Otp, OtpOptionInfo>();

        internal OtpOptionTable(Otp currentOtp,IBinFile binFile,WriterConfigData configData) {
            if (currentOtp.Family == OnwafelFamily.PL14) {
                SetFixedOtpOption(currentOtp,binFile,configData);
            }
            else {
                SetFlexibleOtpOption(currentOtp, binFile, configData);
            }
        }

        /// <summary>
        /// Stays false when the current OTP's buffer can't be read, or, in the flexible layout,
        /// when no candidate passes the buffer and trim checks.
        /// </summary>
        internal bool Success { get; private set; }
        internal int OptionStartAddress { get; private set; }
        internal int OptionSize { get; private set; }

        private void SetFixedOtpOption(Otp currentOtp,IBinFile binFile,WriterConfigData configData) {
            var otpBufferDictionary = new Dictionary<Otp, BinBufferResult>();
            var otpLicenseSupportList = OtpUtils.OtpLicenseSupportList(binFile,currentOtp,configData.WritingTimesInfo.ServerLicenseId,configData.PermitOtpAllRevision);
            var currentBuffer = binFile.GetOtpBuffer(currentOtp.Id, currentOtp.Revision, configData);

            if (currentBuffer.Ok == false) {
                return;
            }

            foreach (var otp in otpLicenseSupportList)
            {
                var bufferResult = binFile.GetOtpBuffer(otp.Id, otp.Revision, configData);
                // Comparing the absolute difference with double.Epsilon amounts to requiring equal
                // tolerances for both the high and low frequency.
                var checkTrim = (Math.Abs(currentOtp.TrimToleranceHighFrequency - otp.TrimToleranceHighFrequency) < double.Epsilon) && (Math.Abs(currentOtp.TrimToleranceLowFrequency - otp.TrimToleranceLowFrequency) < double.Epsilon);

                if ((bufferResult.Ok) && (checkTrim)) {
                    otpBufferDictionary.Add(otp, bufferResult);
                }
            }

            // In the fixed layout the option region is always the first NvrSizeInByte bytes of the
            // buffer.
            OptionStartAddress = 0;
            OptionSize = currentOtp.NvrSizeInByte;

            foreach (var otp in otpBufferDictionary) {
                var currentOtpByte = otp.Value.Buffer.ToArray();
                // Sized by the candidate's RomSizeInByte and prefilled with 0xFF, so bytes past
                // the copied data count as 0xFF in the checksum.
                var maskByteArray = Enumerable.Repeat((byte)0xFF, otp.Key.RomSizeInByte).ToArray();

                // Copies everything after the option region to the start of the mask. For example,
                // a 1024-byte buffer with a 64-byte region copies 960 bytes. RomSizeInByte must be
                // at least that count, or BlockCopy throws.
                Buffer.BlockCopy(currentOtpByte, OptionSize, maskByteArray, 0, currentOtpByte.Length - OptionSize);

                // Sums 32-bit words. In the default unchecked context, int overflow wraps around.
                var maskChecksum = ConvertToInt32(maskByteArray).Aggregate(0, (current, t) => current + t);
                var optionInfoByteAarry = new byte[OptionSize];

                Buffer.BlockCopy(currentOtpByte, OptionStartAddress, optionInfoByteAarry, 0, OptionSize);
                OtpOptionInfos.Add(otp.Key, new OtpOptionInfo(optionInfoByteAarry, maskChecksum));
            }

            this.Success = true;
        }

        /// <summary>
        /// Splits the bytes into consecutive 4-byte words using the machine's byte order. A
        /// trailing remainder is dropped: 10 bytes give the words at offsets 0 and 4.
        /// </summary>
        private int[] ConvertToInt32(byte[] bytes) {
            var numberOfChecksums = bytes.Count() / 4;
            var results = new int[numberOfChecksums]; 

            for (int i = 0; i < numberOfChecksums; i++)
            {
                results[i] = BitConverter.ToInt32(bytes, i * 4);
            }

            return results;           
        }

        private void SetFlexibleOtpOption(Otp currentOtp, IBinFile binFile,WriterConfigData configData) {
            var otpBufferDictionary = new Dictionary<Otp, BinBufferResult>();
            var otpLicenseSupportList = OtpUtils.OtpLicenseSupportList(binFile,currentOtp,configData.WritingTimesInfo.ServerLicenseId,configData.PermitOtpAllRevision);
            var currentBuffer =  binFile.GetOtpBuffer(currentOtp.Id, currentOtp.Revision, configData);

            if (currentBuffer.Ok == false) {
                return;
            }

            var isFoundMask = false;
            // These start at int.MaxValue and 0, so the first differing range found replaces both.
            var optionStartAddress = int.MaxValue;
            var optionEndAdress = 0;

            foreach (var otp in otpLicenseSupportList)
            {
                var bufferResult = binFile.GetOtpBuffer(otp.Id, otp.Revision, configData);
                var checkTrim = (Math.Abs(currentOtp.TrimToleranceHighFrequency - otp.TrimToleranceHighFrequency) < double.Epsilon) && (Math.Abs(currentOtp.TrimToleranceLowFrequency - otp.TrimToleranceLowFrequency) < double.Epsilon);

                if ((bufferResult.Ok) && (checkTrim))
                {
                    // Indexes compared are taken from the current buffer's length. The list comes
                    // out ascending, so its first and last entries are the lowest and highest
                    // differing offsets.
                    var differentList = Enumerable.Range(0, (int)currentBuffer.Buffer.Length).Where(i => currentBuffer.Buffer[i] != bufferResult.Buffer[i]).ToList();

                    if (differentList.Count != 0)
                    {
                        var differentStartAddress = differentList.FirstOrDefault();
                        var differentEndAddress = differentList.LastOrDefault();

                        if (differentStartAddress < optionStartAddress)
                        {
                            optionStartAddress = differentStartAddress;
                        }

                        if (differentEndAddress > optionEndAdress)
                        {
                            optionEndAdress = differentEndAddress;
                        }

                        isFoundMask = true;
                    }

                    // Candidates identical to the current buffer are still recorded; they just
                    // don't widen the range.
                    otpBufferDictionary.Add(otp, bufferResult);
                }
            }

            if (otpBufferDictionary.Count == 0)
                return;
            if (isFoundMask)
            {
                OptionStartAddress = optionStartAddress;
                // The end offset is inclusive: differences at 0x10 through 0x13 give a size of 4.
                OptionSize = optionEndAdress - optionStartAddress + 1;

                var otpPadding = ChipInformationService.OptionPaddingSize(currentOtp);
                // Rounds the size up to a multiple of the padding. For example, a size of 5 with
                // padding 4 leaves 1, so 3 is added, giving 8.
                var blockOptionSizeLeft = OptionSize % otpPadding;

                if (blockOptionSizeLeft != 0)
                {
                    var optionSizeRequireExpand = otpPadding - blockOptionSizeLeft;
                    var buffSize = currentBuffer.Buffer.Length;

                    OptionSize += optionSizeRequireExpand;

                    // When the enlarged range would run past the buffer end, the start is moved
                    // back by the same amount that was added.
                    if (OptionStartAddress + OptionSize > buffSize)
                    {
                        OptionStartAddress = OptionStartAddress - optionSizeRequireExpand;
                    }
                }
            } else {
                // With no differing bytes, the range is empty and every stored option array has
                // length 0.
                OptionStartAddress = 0;
                OptionSize = 0;
            }

            foreach (var keyValue in otpBufferDictionary) {
                var optionInfoByteAarry = new byte[OptionSize];
                var currentBlockByte = keyValue.Value.Buffer.ToArray();

                Buffer.BlockCopy(currentBlockByte, OptionStartAddress, optionInfoByteAarry, 0, OptionSize);

                int maskChecksum;

                // Here the checksum comes from OtpDownloadConfigData over the candidate's buffer,
                // and OR-ing with int.MinValue sets the sign bit.
                if (keyValue.Key.Supports(OtpFunction.CheckSum_ForFixedFileSize)) {
                    var downloadConfigData = new OtpDownloadConfigData(keyValue.Key,binFile, configData);

                    downloadConfigData.Buffer = keyValue.Value.Buffer;
                    maskChecksum = int.MinValue | downloadConfigData.HardwareCheckSum;
                }
                else {
                    IChecksumMethod checksumMethod = new ChecksumAddMethod();
                    // Otherwise the checksum is computed over the whole candidate buffer, not just
                    // the option range.
                    maskChecksum = checksumMethod.DataChecksumCalculation(currentBlockByte,0);
                }

                OtpOptionInfos.Add(keyValue.Key, new OtpOptionInfo(optionInfoByteAarry, maskChecksum));
            }

            this.Success = true;
        }

        /// <summary>
        /// Only IOtpBuffer inputs are changed, and they are changed on a copy of their bytes. Any
        /// other buffer is returned as it came in.
        /// </summary>
        internal IBuffer ChangeOtpBufferMaskOption(IBuffer sourceBuffer) {
            var otpBuffer = sourceBuffer as IOtpBuffer;

            if (otpBuffer != null) {
                var startAddress = this.OptionStartAddress;
                var size = this.OptionSize;
                var maskByteArray = Enumerable.Repeat((byte)0xFF, size).ToArray();
                var currentOtpByte = sourceBuffer.ToArray();

                // Overwrites the option range with 0xFF. The range must lie inside the buffer, or
                // BlockCopy throws.
                Buffer.BlockCopy(maskByteArray, 0, currentOtpByte, startAddress, size);

                var streamBuffer = new MemoryStream();
                
                streamBuffer.Write(currentOtpByte, 0, currentOtpByte.Length);
                streamBuffer.Close();

                // MemoryStream.ToArray still returns the contents after Close. The new buffer
                // wraps those bytes together with the original IOtpBuffer.
                return new USBOtpBuffer(streamBuffer.ToArray(), otpBuffer);
            }

            return sourceBuffer;
        }
    }
}
