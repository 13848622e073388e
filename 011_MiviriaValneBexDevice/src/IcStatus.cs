namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// The power mode of the chip, read from its OSCCR register.
    /// </summary>
    public enum IcStatus
    {
        Unknown,
        HighSpeedMode,
        LowSpeedMode,
        HaltMode,
        StandbyMode,
    }
}
