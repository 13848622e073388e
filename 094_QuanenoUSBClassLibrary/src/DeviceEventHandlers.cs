using Quaneno.USBClassLibrary.Communication;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Represents the progress value event handler.
    /// </summary>
    public delegate void ProgressValueEventHandle(ProgressEventArgs e);

    /// <summary>
    /// Represents the device status event handler.
    /// </summary>
    public delegate void StatusEventHandle(IDevice sender, DeviceStatus condition);
}
