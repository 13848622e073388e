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

        // The other names callers use. A tile is walked column by column (Type1, Type2) or row
        // by row (Type3, Type4); Type2 and Type4 reverse every other line.
        MatrixFormatLine = Type1,
        MatrixFormatZigZag = Type2,
        MatrixFormatRotate = Type3,
        MatrixFormatZigZagRotate = Type4
    }
}
