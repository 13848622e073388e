/*
 * Device with its own Reset call and a connection flag.
 */
namespace Quaneno.USBClassLibrary
{
    public interface ISpecialResetDevice
    {
        bool IsConnected { get; }
        IDeviceResult Reset();
    }
}
