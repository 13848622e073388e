/*
 * Shared GUI constants: a registry key name and the font family used by QuanenoButton both to draw
 * and to measure its label.
 */
using System.Windows.Media;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// Quaneno Gui 設定
    /// </summary>
    public static class Setting
    {
        #region 屬性
        // 主選單值，鍵名
        public const string KEYNAME_NY8_CODE_CONVERTER = @"Software\Quaneno\NY8 Code Converter";//關鍵字註冊表的名稱
        /// <summary>
        /// WPF reads the comma-separated list as a fallback chain, trying each family in order for
        /// characters the earlier ones lack.
        /// </summary>
        public static FontFamily FontFamily = new FontFamily("Arial, 微軟正黑體, Arial Unicode MS");
        #endregion
    }
}
