/*
 * Reads three kinds of data from an OTP writer: its config, its chip information and its
 * writing-times counters. Each call returns a device result and passes the data back through an
 * out parameter.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core
{
    public interface IReadOtpDevice
    {
        IDeviceResult ReadOtpWriterConfig(out OtpWriterConfigData otpWriterConfigData);

        IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo);

        IDeviceResult ReadOtpWritingTimes(out IWritingTimes writingTimes);
    }
}
