/*
 * Common view of a device: presence, name, firmware version, type and status, with progress,
 * status and message events; message handlers return a bool.
 */
using System;

namespace Quaneno.USBClassLibrary
{
    public interface IDevice
    {
        bool DeviceExist { get; }

        string DeviceName { get; }

        int FirmwareVersion { get; }

        DeviceType Type { get; }

        DeviceStatus Status { get; }

        event ProgressValueEventHandle ProgressValueChanged;

        event StatusEventHandle StatusChanged;

        event Func<MessageCode, string, bool> DeviceMessageEvent;
    }
}
