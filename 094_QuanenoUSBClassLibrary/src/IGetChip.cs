/*
 * Identifies the chip as an Otp through IDeviceResult, or as raw id bytes.
 */
using Quaneno.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IGetChip
    {
        IDeviceResult GetChip(out Otp otp);

        byte[] GetChipID();
    }
}
