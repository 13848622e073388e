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
    }
}
