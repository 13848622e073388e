using System.Windows;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Communication
{
    /// <summary>
    /// Represents the general process action of device.
    /// </summary>
    public partial class GeneralClass
    {

    }
}
