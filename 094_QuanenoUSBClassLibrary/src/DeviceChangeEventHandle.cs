/*
 * Internal callback signature that passes one USBDeviceInfo to its handler.
 */
namespace Quaneno.USBClassLibrary
{
    internal delegate void DeviceChangeEventHandle(USBDeviceInfo obj);
}
