namespace Quaneno.QSpeech.Domain
{
    /// <summary>
    /// 載入外掛錯誤結果
    /// </summary>
    public enum LoadErrorCode
    {
        /// <summary>
        /// 執行成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 沒有安裝工具
        /// </summary>
        NotInstall,

        /// <summary>
        /// 工具版本太舊
        /// </summary>
        VersonTooOld,

        /// <summary>
        /// 載入DLL錯誤
        /// </summary>
        LoadDllError,
    }
}
