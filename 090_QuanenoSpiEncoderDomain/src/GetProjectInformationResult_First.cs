namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    [System.Serializable]
    public class GetProjectInformationResult_First {
        /// <summary>取得錯誤訊息</summary>
        public string ErrorMessage;
        /// <summary>取得是否讀取成功</summary>
        public bool Success;
        /// <summary>取得語音資源檔路徑</summary>
        public string CyberonVoiceRecognitionFilePath;
        /// <summary>取得旋律資料庫檔案路徑。</summary>
        public string MelodyDatabaseFilePath;
        /// <summary>
        /// 取得語音資源檔 Adapt 標記。
        /// </summary>
        public bool CyberonVoiceRecognitionAdapt;
        /// <summary>
        /// 取得 SPI Flash 大小 (Byte)。
        /// </summary>
        public long SpiFlashSize;
        /// <summary>
        /// 取得配對 Code
        /// </summary>
        public byte[] PairingCode;
        /// <summary>
        /// 取得 N25Q Series Only 標記
        /// </summary>
        public bool N25QSeriesOnly;
        /// <summary>
        /// 取得 Anti-Copy 標記。
        /// </summary>
        public bool AntiCopy;
    }
}
