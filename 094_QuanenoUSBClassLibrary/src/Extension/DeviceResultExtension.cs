using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary.Extension
{
    /// <summary>
    /// Turns the result of reading a bin file or making its buffer into the result of a device.
    /// </summary>
    internal static class DeviceResultExtension
    {
        internal static IDeviceResult CreateDeviceResult(this BinFileResult result, string deviceName)
        {
            return BinFileFactory.CreateDeviceResult(result, deviceName);
        }

        internal static IOTPDeviceResult CreateOtpDeviceResult(this BinBufferResult result, string deviceName, Otp otp)
        {
            return BinFileFactory.CreateOtpDeviceResult(result, deviceName, otp);
        }
    }
}
