/*
 * Updates firmware from a supplied byte array, returning success as bool.
 */
namespace Quaneno.USBClassLibrary
{
    public interface IEngineerUpdateFirmware
    {
        bool EngineerUpdateFirmware(byte[] firmwareData);
    }
}
