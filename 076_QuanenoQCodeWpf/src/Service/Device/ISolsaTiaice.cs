/*
 * Declares a device handle that reports its type and busy state, downloads with DownloadOptions
 * and says whether it supports a ChipFamily.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using System;

namespace Quaneno.QCode.Wpf.Service.Device
{
    public interface ISolsaTiaice
    {
        IDevice Device { get; }
        DeviceTypes DeviceType { get; }
        Boolean IsBusy { get; }
        IDeviceResult Download(DownloadOptions options);
        void Initialize();
        Boolean SupportFamily(ChipFamily family);
    }
}
