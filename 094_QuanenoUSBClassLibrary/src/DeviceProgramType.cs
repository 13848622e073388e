namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Bit flags; All is 0x11, the union of Chip and ExternalMemory.
    /// </summary>
    public enum DeviceProgramType
    {
        Unknown         = 0,       // Unknown device type.
        Chip            = 0x01,    // Chip the MCU software program.
        ExternalMemory  = 0x10,    // ExternalMemory the MCU software program.
        All             = 0x01 | 0x10
    }
}
