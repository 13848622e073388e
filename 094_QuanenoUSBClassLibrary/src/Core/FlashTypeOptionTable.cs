/*
 * Builds the option table for flash-type chips by pairing each usable OTP body with the bytes
 * ahead of its ROM image and a checksum of that image. It first gets the licence-supported bodies
 * and fails early if the current body's own buffer cannot be read. It then keeps only the buffers
 * that pass the trim tolerance check. For each kept buffer, the first NvrSizeInByte bytes are
 * taken as option bytes, and the rest are summed as 32-bit words over a 0xFF-padded area sized to
 * the largest ROM in the body's group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary.Core;

internal class FlashTypeOptionTable : IChipOptionTable
{
    public OptionTableResult GetChipOptionTable(Otp currentOtp, IBinFile binFile, WriterConfigData configData, bool mixedBodyMode)
    {
        var buffs = new Dictionary<Otp, BinBufferResult>();

        var recognizeOtp = OtpUtils.OtpLicenseSupportList(binFile, currentOtp, configData.WritingTimesInfo.ServerLicenseId, configData.PermitOtpAllRevision);

        if (!binFile.GetOtpBuffer(currentOtp.Id, currentOtp.Revision, configData).Ok)
        {
            // A failed result carries an empty dictionary rather than null, so callers can still
            // enumerate OptionInfos.
            return new OptionTableResult(false, default, default, new Dictionary<Otp, OtpOptionInfo>());
        }

        foreach (var otp in recognizeOtp)
        {
            var buffer = binFile.GetOtpBuffer(otp.Id, otp.Revision, configData);
            bool TrimVerify = OtpUtils.TrimToleranceHighFrequencyVerify(currentOtp, otp);

            if (buffer.Ok && TrimVerify)
            {
                // Dictionary.Add throws if the same Otp appears twice in recognizeOtp.
                buffs.Add(otp, buffer);
            }
        }

        var results = new Dictionary<Otp, OtpOptionInfo>();
        int maskOptionStartAddress = 0x0000_0000;
        int maskOptionSize = currentOtp.NvrSizeInByte;
        int romSize = currentOtp.RomSizeInByte;

        // romSize starts at the current body's size and grows to the largest RomSizeInByte in the
        // group, so every member's checksum covers the same padded length.
        foreach (var otpId in OtpManager.GetRealSameGroup(currentOtp.Id))
        {
            if (OtpManager.GetBody(otpId).RomSizeInByte >= romSize)
            {
                romSize = OtpManager.GetBody(otpId).RomSizeInByte;
            }
        }

        foreach (var buff in buffs)
        {
            var buffArray = buff.Value.Buffer.ToArray();
            var optionTestArray = Enumerable.Repeat((byte)0xFF, romSize).ToArray();
            // The bytes after the NVR block go to the start of the padded array. The buffer length
            // minus maskOptionSize must not exceed romSize, or BlockCopy throws.
            Buffer.BlockCopy(buffArray, maskOptionSize, optionTestArray, 0x0000_0000, buffArray.Length - maskOptionSize);
            // Adds the 32-bit words produced by ConvertToInt32. Padding bytes count as 0xFFFFFFFF,
            // which is -1 as an int.
            int optionChecksum = ConvertToInt32(optionTestArray).Aggregate(0, (current, t) => current + t);

            var optionBytes = new byte[maskOptionSize];
            Buffer.BlockCopy(buffArray, maskOptionStartAddress, optionBytes, 0x0000_0000, maskOptionSize);

            results.Add(buff.Key, new OtpOptionInfo(optionBytes, optionChecksum, optionChecksum));
        }

        return new OptionTableResult(true, maskOptionStartAddress, maskOptionSize, results);
    }

    /// <summary>
    /// Reads consecutive 4-byte groups in platform byte order and ignores any trailing bytes. For
    /// example, 10 bytes give 2 ints from offsets 0 and 4.
    /// </summary>
    private int[] ConvertToInt32(byte[] bytes)
    {
        var count = bytes.Count()/4;
        var ints = new Int32[count];
        for (int i = 0; i < count; i++)
        {
            ints[i] = BitConverter.ToInt32(bytes, i * 4);
        }
        return ints;
    }
}
