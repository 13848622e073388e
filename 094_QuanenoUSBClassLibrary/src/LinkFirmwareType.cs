/*
 * Internal link firmware variants, implicitly numbered 0, 1 and 2.
 */
namespace Quaneno.USBClassLibrary
{
    internal enum LinkFirmwareType
    {
        NY8,
        NY8_16Bit,
        NY8F9
    }
}
