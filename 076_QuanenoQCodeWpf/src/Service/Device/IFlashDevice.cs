/*
 * Declares a flash download configured by DownloadOptions that returns a Boolean.
 */
using Quaneno.USBClassLibrary;
using System;

namespace Quaneno.QCode.Wpf.Service.Device
{
    public interface IFlashDevice
    {
        Boolean DownloadToFlash(DownloadOptions options);
    }
}
