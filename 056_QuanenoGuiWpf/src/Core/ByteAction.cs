namespace Quaneno.Gui.Wpf.Core
{
    /// <summary>
    /// Control行為
    /// </summary>
    public enum ByteAction
    {
        /// <summary>
        /// 無行為
        /// </summary>
        Nothing,
        /// <summary>
        /// 加入-僅用於顯示
        /// </summary>
        Added,
        /// <summary>
        /// 刪除-僅用於顯示
        /// </summary>
        Deleted,
        /// <summary>
        /// 全部-僅用於顯示
        /// </summary>
        All
    }
}
