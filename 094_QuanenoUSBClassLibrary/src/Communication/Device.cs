using System.Windows;

using LibUsbDotNet;
using LibUsbDotNet.Main;
using System.Management;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.USBClassLibrary.Communication
{
    public partial class Device
    {

    }
}
