namespace Quaneno.Action
{
    /// <summary>
    /// Layout variants available for matrix output.
    /// </summary>
    public enum MatrixFormat
    {
        Type1,
        Type2,
        Type3,
        Type4,
        // Flags that callers combine into one value, a size with a layout (e.g. _8 | Normal). Such a
        // value is none of the types above, so the encoder lays it out as Type1.
        Normal = 0x10,
        _8 = 0x100,
        _16 = 0x200,
        _32 = 0x400,
        _64 = 0x800
    }
}
