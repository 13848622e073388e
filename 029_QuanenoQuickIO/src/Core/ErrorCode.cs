namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Message codes of Quick-IO: the first letter gives the severity (E error, W warning,
    /// I information) and the message text is looked up by the code's name.
    /// </summary>
    public enum ErrorCode
    {
        E0000,
        E0002,
        E0004,
        E0005,
        E0006,
        E0007,
        E0009,
        E000A,
        E000B,
        E000C,
        E000D,
        E000E,
        E000F,
        E0010,
        E0011,
        E0013,
        E0014,
        E0016,
        E0018,
        E001C,
        E001D,
        E001E,
        I0000,
        I0001,
        I0002,
        I0004,
        I0006,
        I0007,
        W0000,
        W0001,
        W0002
    }
}
