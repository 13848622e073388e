using System.ComponentModel;

#pragma warning disable 1591
// ReSharper disable once CheckNamespace
namespace Quaneno.Gui.Forms
{
    /// <summary>
    /// 支援語系
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// 英文
        /// </summary>
        [Description("en-US")]
        en_US,
        /// <summary>
        /// 中國
        /// </summary>
        [Description("zh-CN")]
        zh_CN,
        /// <summary>
        /// 台灣
        /// </summary>
        [Description("zh-TW")]
        zh_TW
    }
}
