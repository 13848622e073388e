namespace Quaneno.QCode.Compiler
{
    /// <summary>
    /// User RAM X type
    /// </summary>
    public enum UserRamXType
    {
        /// <summary>
        /// Declaration order fixes the numeric values: HIGH is 0 and LOW is 1.
        /// </summary>
        HIGH,
        LOW,
        // Names the chip compilers (068-072) and the editor (076) use.
        EVEN,
        ODD,
        XHALF,
        XNONE,
        High = HIGH,
        Low = LOW,
        XH = HIGH,
        XL = LOW,
    }
}
