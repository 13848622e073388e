using System;

namespace Quaneno.Action
{
    /// <summary>
    /// 変換時のメッセージ
    /// </summary>
    public class ConvertMessage
    {
        /// <summary>
        /// メッセージ
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// 区分
        /// </summary>
        public ConvertMessageType Type { get; set; } = ConvertMessageType.Information;
    }
}
