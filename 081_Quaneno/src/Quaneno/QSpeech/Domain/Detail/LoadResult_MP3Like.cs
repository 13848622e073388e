using Quaneno.QSpeech.Domain.Detail;
using System;
using System.Runtime.Remoting.Lifetime;

namespace Quaneno.QSpeech.Domain.Detail
{
    /// <summary>
    /// 載入外掛結果
    /// </summary>
    internal class LoadResult_MP3Like
    {
        /// <summary>
        /// API資源
        /// </summary>
        public AppDomain Domain;

        /// <summary>
        /// 載入錯誤代碼
        /// </summary>
        public LoadErrorCode ErrorCode;

        /// <summary>
        /// API介面
        /// </summary>
        public IDomainApi_MP3Like Instance;

        /// <summary>
        /// 註冊通訊資源
        /// </summary>
        public ClientSponsor Sponsor;
    }
}
