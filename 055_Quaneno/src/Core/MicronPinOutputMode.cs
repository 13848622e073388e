namespace Quaneno.Core
{
    /// <summary>
    /// MicronPinオブジェクトの出力モードを表す列挙型です。
    /// </summary>
    public enum MicronPinOutputMode
    {
        /// <summary>
        /// 不明な機能を表します。
        /// </summary>
        UNKNOWN = -1,
        /// <summary>
        /// CMOS型出力モードを表します。
        /// </summary>
        CMOS = 1,
        /// <summary>
        /// Nchオープンドレイン信号出力を表します。
        /// </summary>
        OPEN_DRAIN = 2,
        Undefined = UNKNOWN,

        // Names the tools use: one that respells or restates a member above shares its value.
        None = 3,
        OpenDrain = OPEN_DRAIN,
        PushPull = 4
    }
}
