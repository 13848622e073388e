namespace Quaneno.QCode
{
    /// <summary>
    /// UNKNOWN is the zero value, so a default field reads as unspecified.
    /// </summary>
    internal enum NY9TOutputMode
    {
        /// <summary>
        /// 未指定を表します。
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// CMOS 出力を指定します。
        /// </summary>
        CMOS,

        /// <summary>
        /// Open Drain 出力を指定します。
        /// </summary>
        OPEN_DRAIN,
    }
}
