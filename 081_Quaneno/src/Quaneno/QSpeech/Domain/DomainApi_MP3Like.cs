using Quaneno.QSpeech.Domain.Detail;

using System;

namespace Quaneno.QSpeech.Domain
{
    /// <summary>
    /// 外掛版 API介面
    /// </summary>
    /// <remarks>
    /// (1) 提供Q-Speech本體檔案產生方式
    /// (2) 提供檢查專案檔版本方式
    /// (3) 提供替換專案檔內容方式
    /// (4) 提供混合專案檔內容方式
    /// </remarks>
    public partial class DomainApi_MP3Like : System.IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// 外掛初始化
        /// </summary>
        /// <param name="toolDirectory">工具入口目錄</param>
        public DomainApi_MP3Like(string toolDirectory)
        {
            // Only the path is stored here; nothing is loaded until Load or the first API call.
            _toolDirectory = toolDirectory;
        }


        #region IDisposable 成員

        /// <summary>
        /// 關閉資源
        /// </summary>
        public void Dispose()
        {
            //外掛檢查
            if (result == null)
            {
                // Load was never called or returned early, so there is no domain or sponsor to
                // release.
                return;
            }
            //關閉通訊
            result.Sponsor?.Close();
            //卸除資源
            if (result.Domain != null)
            {
                // Unloading the domain releases the tool library loaded into it; the handle cannot
                // be used after this.
                AppDomain.Unload(result.Domain);
            }
        }

        #endregion


        private IDomainApi_MP3Like handle;               //載入結果
        private bool load;                               //是否已被初始化
        private LoadResult_MP3Like result;             //載入結果
        private readonly string _toolDirectory;
    }

}
