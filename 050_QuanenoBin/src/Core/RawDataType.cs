namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Members carry no explicit values, so each number follows declaration order and reordering
    /// changes it.
    /// </summary>
    public enum RawDataType
    {
        Ev,
        Otp,
        NY3P010A,
        SPI,
        EEPROM,
        // Further values that the tools use.
        Binary,
        CRC,
        DevData,
        EEPROM_PN,
        ExternalMemory,
        FIRMWARE,
        IspApData,
        ProgramRom,
        ROM,
        RiffUserDefined,
        SPIFlash,
        SpiFlashROM,
        // Other names of the values above.
        SpiFlash = SPIFlash,
    }
}
