/*
 * Contract for listing connected devices as untyped path objects, selecting one through
 * DevicePath, and checking a path's firmware update state.
 */
using Quaneno.USBClassLibrary.Core;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Core
{
    public interface IMultiDownload
    {
        object DevicePath { get; set; }

        (bool FirmwareUpdate, int LatestVersion) CheckFirmwareUpdate(object devicePath);

        List<object> GetDevicePathList();
    }
}
