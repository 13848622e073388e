namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The delegate for a changed writer.
    /// </summary>
    /// <param name="device">the writer which is changed</param>
    public delegate void DeviceChangedEventHandler(IDevice device);
}
