/*
 * Dumps OTP data of a requested size; engineerMode defaults false, vddIndex 0.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IGetOtpData
    {
        IDeviceResult GetOtpData(int dumpDataSize, out byte[] dumpDataBytes, bool engineerMode = false, byte vddIndex = 0);
    }
}
