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
        All             = 0x01 | 0x10,
        // The SPI ISP program types of the NX_Programmer's flash pack files.
        NY8A056ASpiISP08      = 0x100,
        NY8A054ASpiISP20OTP08 = 0x200,
        NY8A054ASpiISP20      = 0x400,

        // Names the tools use: each restates a member above and shares its value.
        None = Unknown,
        Ic = Chip,
        MainChip = Chip,
        Spi = ExternalMemory,
        Ic_Spi = All,
        MainChipOrExternalMemory = All,
    }
}
