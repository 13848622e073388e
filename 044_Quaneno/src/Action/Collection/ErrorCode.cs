namespace Quaneno.Action.Collection
{
    /// <summary>
    /// エラーコードを定義する。
    /// </summary>
    internal enum ErrorCode
    {
        /// <summary>
        /// Zero makes this the default, so an unset ErrorCode reads E0000.
        /// </summary>
        E0000 = 0
    }
}
