/*
 * Firmware download from a byte array, with UI shown by default, and a driver change from an inf
 * string.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IChangeFirmware
    {
        bool DownloadFirmware(byte[] firmware, bool isShowUI = true);

        bool ChangeDriver(string inf);
    }
}
