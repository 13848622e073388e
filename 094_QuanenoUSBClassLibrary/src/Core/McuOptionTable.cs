/*
 * Builds the option table for MCU chips: for each usable OTP body it takes the config block that
 * follows the ROM and a checksum of the whole buffer. In mixed-body mode, the candidate bodies
 * come from every ID in the current chip's compatible program group. In that mode the trim
 * tolerance check is also bypassed. Otherwise only the current body's licence list is used. Option
 * bytes are read from RomWithOcdSize for OtpConfigSize bytes of each buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary.Core;

internal class McuOptionTable : IChipOptionTable
{
    OptionTableResult IChipOptionTable.GetChipOptionTable(Otp currentOtp, IBinFile binFile, WriterConfigData configData, bool mixedBodyMode)
    {
        var buffs = new Dictionary<Otp, BinBufferResult>();

        List<Otp> recognizeOtp = new List<Otp>();
        if (mixedBodyMode)
        {
            // Each group member's licence list is appended, so the same Otp can appear in more
            // than one list. Dictionary.Add on buffs would then throw.
            foreach (var id in OtpUtils.GetCompatibleProgramGroup(currentOtp))
            {
                recognizeOtp.AddRange(OtpUtils.OtpLicenseSupportList(binFile, OtpManager.GetBody(id),
                                configData.WritingTimesInfo.ServerLicenseId,
                                configData.PermitOtpAllRevision));
            }
        }
        else
        {
            recognizeOtp.AddRange(OtpUtils.OtpLicenseSupportList(binFile, currentOtp, configData.WritingTimesInfo.ServerLicenseId,
                                                                 configData.PermitOtpAllRevision));
        }


        // The current body's buffer must be readable, even when it is not one of the recognized
        // bodies, or the whole table fails.
        if (!binFile.GetOtpBuffer(currentOtp.Id, currentOtp.Revision, configData).Ok)
        {
            return new OptionTableResult(false, default, default, new Dictionary<Otp, OtpOptionInfo>());
        }

        foreach (var otp in recognizeOtp)
        {
            var buffer = binFile.GetOtpBuffer(otp.Id, otp.Revision, configData);
            bool TrimVerify = OtpUtils.TrimToleranceHighFrequencyVerify(currentOtp, otp);

            if (mixedBodyMode)
            {
                //因為Mix chip只有HighF tolerance OTP mask，所以須強制變更驗證條件。
                TrimVerify = true;
            }

            if (buffer.Ok && TrimVerify)
            {
                buffs.Add(otp, buffer);
            }
        }

        var results = new Dictionary<Otp, OtpOptionInfo>();

        // The option block starts right after the ROM including its OCD area. The same start and
        // size are applied to every collected buffer, including other bodies in mixed mode.
        int maskOptionStartAddress = currentOtp.RomWithOcdSize;
        int maskOptionSize = ChipInformationService.OtpConfigSize(currentOtp);

        foreach (var buff in buffs)
        {
            var buffArray = buff.Value.Buffer.ToArray();
            IChecksumMethod checksumMethod = new ChecksumAddMethod();
            // Unlike the flash table, this checksum covers the entire buffer, with the option
            // block included, using the additive method from offset 0.
            int optionChecksum = checksumMethod.DataChecksumCalculation(buffArray, 0x0000_0000);

            var optionBytes = new byte[maskOptionSize];
            Buffer.BlockCopy(buffArray, maskOptionStartAddress, optionBytes, 0x0000_0000, maskOptionSize);

            results.Add(buff.Key, new OtpOptionInfo(optionBytes, optionChecksum, optionChecksum));
        }

        return new OptionTableResult(true, maskOptionStartAddress, maskOptionSize, results);
    }
}
