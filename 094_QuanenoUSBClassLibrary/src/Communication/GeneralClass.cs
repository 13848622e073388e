using System.Windows;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using LibUsbDotNet.LibUsb;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Structrue;
using Quaneno.USBClassLibrary.Structrue.ICE;
using Quaneno.USBClassLibrary.Structrue.NY8;

namespace Quaneno.USBClassLibrary.Communication
{
    /// <summary>
    /// Represents the general process action of device.
    /// </summary>
    public partial class GeneralClass
    {

    }
}
