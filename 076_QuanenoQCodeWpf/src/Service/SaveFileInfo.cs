namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// Settings copied into the system save-file dialog. Overwrite prompting and auto extension
    /// default to on; Multiselect is not used by SaveFileDialog.
    /// </summary>
    class SaveFileInfo
    {
        /// <summary>
        /// 檔名
        /// </summary>
        public string FileName { get; set; }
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
        public string Title { get; set; } = "Save File";
        /// <summary>
        /// 啟始目錄
        /// </summary>
        public string InitialDirectory { get; set; }
        /// <summary>
        /// 預設副檔名
        /// </summary>
        public string DefaultExt { get; set; }
        /// <summary>
        /// 覆寫提示
        /// </summary>
        public bool OverwritePrompt { get; set; } = true;
        /// <summary>
        /// 添加副檔名
        /// </summary>
        public bool AddExtension { get; set; } = true;
    }
}
