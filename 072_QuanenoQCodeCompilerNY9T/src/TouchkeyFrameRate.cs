namespace Quaneno.QCode.Compiler.NY9T
{
    /// <summary>
    /// Touch-key frame rates; each value is the frame time in milliseconds.
    /// </summary>
    internal enum TouchkeyFrameRate
    {
        Ms8 = 8,
        Ms16 = 16,
        Ms32 = 32,
    }

    /// <summary>
    /// The touch-key fast mode option: 1 for the fast response time, 2 for the slow one.
    /// </summary>
    internal enum TouchkeyFastMode
    {
        Yes = 1,
        No = 2,
    }
}
