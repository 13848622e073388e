using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 檔案修改的環境設定
    /// </summary>
    class ReviseConfigure
    {
        #region 欄位

        /// <summary>
        /// Bin 檔案
        /// </summary>
        internal IBinFile BinFile { get; set; }

        /// <summary>
        /// 可視類型的 Bin 檔案
        /// </summary>
        internal BaseViewBinFile BaseViewBinFile => this.BinFile as BaseViewBinFile;

        /// <summary>
        /// QSpeech Bin 檔案
        /// </summary>
        internal IQSpeechBinFile QSpeechBinFile => this.BinFile as IQSpeechBinFile;

        /// <summary>
        /// 可用暫存器集合
        /// </summary>
        internal BaseOptionRegister OptionRegister { get; set; }

        /// <summary>
        /// 軟體版本
        /// </summary>
        internal ProductVersion Version { get; set; }

        /// <summary>
        /// 工具名稱
        /// </summary>
        internal string ToolName { get; set; }

        #endregion 欄位
    }
}
