/*
 * Reads an FPGA version as an int through an out parameter.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IFpgaDevice
    {
        IDeviceResult ReadFpgaVersion(out int version);
    }
}
