using System.Windows;

using LibUsbDotNet;
using LibUsbDotNet.Main;
using LibUsbDotNet.LibUsb;
using System.Management;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Structrue;

namespace Quaneno.USBClassLibrary.Communication
{
    public partial class Device
    {

    }
}
