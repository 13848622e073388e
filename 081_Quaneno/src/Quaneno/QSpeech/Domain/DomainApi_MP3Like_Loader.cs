/*
 * Runs SelfLoader and keeps its proxy and load result for the other wrapper methods and Dispose.
 * The load flag is set before loading, so a failure is returned once and later calls skip Load,
 * leaving handle null.
 */
using Quaneno.QSpeech.Domain.Detail;
using System;

namespace Quaneno.QSpeech.Domain
{
    /// <summary>
    /// 組合外掛版 API作法
    /// </summary>
    partial class DomainApi_MP3Like : System.IDisposable, IDomainApi_MP3Like
    {
        /// <summary>
        /// 載入Q-Speech
        /// </summary>
        /// <returns>檢查是否可以執行外掛，如果不行提供錯誤代碼</returns>
        public LoadErrorCode Load()
        {
            load = true;
            //執行載入
            SelfLoader loader = new SelfLoader();
            var result1 = loader.Load_MP3Like(_toolDirectory);
            if (result1.ErrorCode != LoadErrorCode.Success)
            {
                return result1.ErrorCode;
            }
            //取得載入結果
            handle = result1.Instance;
            result = result1;
            //完成
            return result1.ErrorCode;
        }
    }
}
