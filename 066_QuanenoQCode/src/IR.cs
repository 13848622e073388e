namespace Quaneno.QCode
{
    /// <summary>
    /// 使用する赤外線通信チャンネル
    /// </summary>
    internal enum IR
    {
        /// <summary>
        /// The default (zero) value means no infrared use was chosen.
        /// </summary>
        NOT_SET,

        /// <summary>赤外線受信に使用</summary>
        RX,

        /// <summary>赤外線送信に使用</summary>
        TX,

        /// <summary>赤外線受信と送信に使用</summary>
        RX_TX,
    }
}
