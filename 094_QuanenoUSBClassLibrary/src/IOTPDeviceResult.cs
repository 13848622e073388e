/*
 * Device result that also carries the chip as Otp and a settable WriterOtp.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IOTPDeviceResult : IDeviceResult
    {
        Otp Chip { get; }

        OtpId WriterOtp { get; set; }
    }
}
