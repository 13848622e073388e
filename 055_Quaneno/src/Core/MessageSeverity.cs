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
        IGNORE,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Another name for ERROR.</summary>
        Error = ERROR,
        /// <summary>Info</summary>
        Info = 5,
        /// <summary>Information</summary>
        Information = 6,
        /// <summary>None</summary>
        None = 7,
        /// <summary>UnSolvable</summary>
        UnSolvable = 8,
        /// <summary>Verbose</summary>
        Verbose = 9,
        /// <summary>WARN</summary>
        WARN = 10,
        /// <summary>Another name for WARNING.</summary>
        Warning = WARNING
    }
}
