namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// Settings copied into the system open-file dialog; the title defaults to "Open File".
    /// </summary>
    class OpenFileInfo
    {
        /// <summary>
        /// 過濾器
        /// </summary>
        public string Filter { get; set; }
        /// <summary>
        /// 多選
        /// </summary>
        public bool Multiselect { get; set; }
        /// <summary>
        /// 標題
        /// </summary>
        public string Title { get; set; } = "Open File";
        /// <summary>
        /// 啟始目錄
        /// </summary>
        public string InitialDirectory { get; set; }
    }
}
