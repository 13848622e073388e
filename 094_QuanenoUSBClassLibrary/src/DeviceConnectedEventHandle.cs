/*
 * Callback signature carrying a sender and a connected flag.
 */
namespace Quaneno.USBClassLibrary
{
    public delegate void DeviceConnectedEventHandle(object sender, bool connected);
}
