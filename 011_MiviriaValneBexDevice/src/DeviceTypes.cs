namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// The emulators the device service drives; each value is the device's slot in the service's
    /// device array, so all stay below 5.
    /// </summary>
    public enum DeviceTypes
    {
        Ice = 0,
        Ice2 = 1,
        Ice3 = 2,
        Ny9UbIce = 3,
        IceMan = 4,
    }
}
