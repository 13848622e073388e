/*
 * Reads a chip's rolling code as a 64-bit unsigned value, given its settings.
 */
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IRollingCodeDevice
    {
        ulong ReadChipRollingCode(ConfigRollingCode rolingCodeSetting);
    }
}
