namespace Quaneno.Gui.Wpf.Core
{
    /// <summary>
    /// 滑鼠按鈕
    /// </summary>
    public enum Buttons
    {
        /// <summary>
        /// 無
        /// </summary>
        None,
        /// <summary>
        /// 左鍵
        /// </summary>
        Left,
        /// <summary>
        /// 右鍵
        /// </summary>
        Right,
        /// <summary>
        /// 中鍵
        /// </summary>
        Middle
    }
}
