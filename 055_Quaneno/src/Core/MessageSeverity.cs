namespace Quaneno.Core
{
    /// <summary>
    /// 出力メッセージの重大度を表す列挙型です。
    /// </summary>
    public enum MessageSeverity
    {
        /// <summary>
        /// The unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// 通知を表す値です。
        /// </summary>
        MESSAGE,
        /// <summary>
        /// 警告を表す値です。
        /// </summary>
        WARNING,
        /// <summary>
        /// エラーを表す値です。
        /// </summary>
        ERROR,
        /// <summary>
        /// 出力を無視することを表す値です。
        /// </summary>
        IGNORE
    }
}
