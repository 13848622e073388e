/*
 * Builds the option table for families that ChipOptionTableManager does not route elsewhere. It
 * compares the bin file's option buffer for the current OTP with that of each license-compatible
 * OTP, finds the smallest byte window covering every differing position, and pads that window to
 * the chip's padding size. It returns the window's bytes and checksums for each accepted OTP. A
 * failed result with zero start and length comes back when the current buffer cannot be built or
 * no OTP is accepted.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    class SpeechOptionTable : IChipOptionTable
    {
        OptionTableResult IChipOptionTable.GetChipOptionTable(Quaneno.Core.Otp currentOtp, Quaneno.Bin.Core.IBinFile binFile, WriterConfigData configData, bool mixedBodyMode)
        {
            var otpDatas = new Dictionary<Quaneno.Core.Otp, Quaneno.Bin.Core.BinBufferResult>();
            var otpLists = Quaneno.USBClassLibrary.Util.OtpUtils.OtpLicenseSupportList(binFile, currentOtp, configData.WritingTimesInfo.ServerLicenseId, configData.PermitOtpAllRevision);
            var currentBuffer = binFile.GetOtpBuffer(currentOtp.Id, currentOtp.Revision, configData);
            if (!currentBuffer.Ok)
            {
                return new OptionTableResult(false, 0, 0, new Dictionary<Quaneno.Core.Otp, OtpOptionInfo>());
            }


            var different = false;
            var min = int.MaxValue;
            var max = 0;


            foreach (var otp in otpLists)
            {
                var bufferResult = binFile.GetOtpBuffer(otp.Id, otp.Revision, configData);
                var otpCheck = Quaneno.USBClassLibrary.Util.OtpUtils.TrimToleranceHighFrequencyVerify(currentOtp, otp);
                // An OTP is skipped when its buffer cannot be built or it fails
                // TrimToleranceHighFrequencyVerify against the current OTP.
                if (bufferResult.Ok && otpCheck)
                {
                    // Indices run over the current buffer's length, so each other buffer must be
                    // at least as long. diff is ascending, so its first and last entries are the
                    // lowest and highest differing indices.
                    var diff = Enumerable.ToList(Enumerable.Where(Enumerable.Range(0, (int)currentBuffer.Buffer.Length), (i) => currentBuffer.Buffer[i] != bufferResult.Buffer[i]));
                    if (diff.Count != 0)
                    {
                        var first = Enumerable.FirstOrDefault(diff);
                        var last = Enumerable.LastOrDefault(diff);
                        if (first < min)
                        {
                            min = first;
                        }
                        if (last > max)
                        {
                            max = last;
                        }
                        different = true;
                    }
                    // OTPs are kept even when identical to the current buffer; Dictionary.Add
                    // throws if the same Otp appears twice.
                    otpDatas.Add(otp, bufferResult);
                }
            }
            if (otpDatas.Count == 0)
            {
                return new OptionTableResult(false, 0, 0, new Dictionary<Quaneno.Core.Otp, OtpOptionInfo>());
            }
            // With no differences, start and length stay 0, so each OTP gets an empty window but
            // still gets checksums.
            var startAddress = 0;
            var binLength = 0;
            // Example: differences at 10 and 14 give start 10 and length 5. With padding size 4, 5
            // % 4 = 1, so 3 bytes are added for length 8, and in a 16-byte buffer 10 + 8 > 16
            // moves the start back to 7.
            if (different)
            {
                startAddress = min;
                binLength = max - min + 1;
                var paddingSize = binLength % ChipInformationService.OptionPaddingSize(currentOtp);
                if (paddingSize != 0)
                {
                    var adjustPaddingSize = ChipInformationService.OptionPaddingSize(currentOtp) - paddingSize;
                    var maxCurrentIndex = currentBuffer.Buffer.Length;
                    binLength += adjustPaddingSize;
                    if (startAddress + binLength > maxCurrentIndex)
                    {
                        startAddress -= adjustPaddingSize;
                    }
                }
            }
            var otpOptionInfos = new Dictionary<Quaneno.Core.Otp, OtpOptionInfo>();
            foreach (var otp in otpDatas)
            {
                var subBuffer = new byte[binLength];
                var bufferArray = Enumerable.ToArray(otp.Value.Buffer);
                System.Buffer.BlockCopy(bufferArray, startAddress, subBuffer, 0, binLength);
                var chipChecksum = 0;
                var oldTestCodeChipChecksum = 0;
                if (otp.Key.Supports(Quaneno.Core.OtpFunction.OTPX2))
                {
                    var downloadBuffer = new OtpDownloadConfigData(otp.Key, binFile, configData) {Buffer = otp.Value.Buffer};
                    // ORing with int.MinValue sets bit 31, so the stored value is negative.
                    chipChecksum = downloadBuffer.HardwareCheckSum | int.MinValue;
                    oldTestCodeChipChecksum = downloadBuffer.OldTestCodeHardwareChecksum | int.MinValue;
                }
                else
                {
                    // Other chips sum the whole buffer, not the window, and reuse that value as
                    // the old test-code checksum.
                    chipChecksum = ((IChecksumMethod)new ChecksumAddMethod()).DataChecksumCalculation(bufferArray, 0);
                    oldTestCodeChipChecksum = chipChecksum;
                }
                otpOptionInfos.Add(otp.Key, new OtpOptionInfo(subBuffer, chipChecksum, oldTestCodeChipChecksum));
            }
            return new OptionTableResult(true, startAddress, binLength, otpOptionInfos);
        }
    }
}
