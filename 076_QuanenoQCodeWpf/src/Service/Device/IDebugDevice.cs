/*
 * Declares device execution control: Run, Reset, Stop and Pause return an IDeviceResult, while the
 * three step commands return only a Boolean.
 */
using Quaneno.USBClassLibrary;
using System;

namespace Quaneno.QCode.Wpf.Service.Device
{
    interface IDebugDevice
    {
        IDeviceResult Run();
        IDeviceResult Reset();
        IDeviceResult Stop();
        IDeviceResult Pause();
        Boolean Step();
        Boolean StepOver();
        Boolean StepOut();
    }
}
