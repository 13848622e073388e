/*
 * Compares OTP data checksums against a bin file and writer config, optionally skipping the code
 * checksum, or reads the OTP checksum, returning chip, checksum and two int-to-byte dictionaries.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary
{
    public interface IChecksumCompare
    {
        IDeviceResult OtpDataChecksumCompare(IBinFile binFile, WriterConfigData config, out BinVsOtpCompareResult binVsOtpCompareResult, bool skipCodeChecksum);

        IDeviceResult GetOtpDataChecksum(out Otp otp, out int checksum, out Dictionary<int, byte> rollindCodeInfo, out Dictionary<int, byte> optionExtraDataList);
    }
}
