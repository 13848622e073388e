/*
 * Builds the object graph behind the OTP writing-times feature. One rules table is created first
 * and shared by a client-information object and by the query, write-time and account components,
 * and the client information is also handed to the other three. A single LanguageChange call then
 * forwards the language refresh to each component.
 */
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;

namespace Quaneno.OTP_Writing_Times.Core
{
    /// <summary>
    /// OTP Writing Times
    /// </summary>
    public class OTPWritingTimesProject
    {
        #region Property

        /// <summary>
        /// 客戶端資訊
        /// </summary>
        public ClientInformation Info { get; }

        /// <summary>
        /// 查詢時效檔資訊
        /// </summary>
        public Query Query { get; }

        /// <summary>
        /// 產生時效檔
        /// </summary>
        public SetWriteTime SetWriteTime { get; }

        /// <summary>
        /// 使用者管理
        /// </summary>
        public Account Account { get; }

        /// <summary>
        /// 規則表
        /// </summary>
        internal RulesTable RuleTable { get; }

        #endregion Property

        #region Constructor

        /// <summary>
        /// 初始化<see cref="OTPWritingTimesProject"/>的新執體,並依委任項目設定相關的屬性
        /// </summary>
        public OTPWritingTimesProject()
        {
            // The rules table must be created first and given this project, because every
            // component below takes it; Info must come next because the last three also take it,
            // so moving these lines would pass null.
            RuleTable = new RulesTable(this);
            Info = new ClientInformation(RuleTable);
            Query = new Query(Info, RuleTable);
            SetWriteTime = new SetWriteTime(Info, RuleTable);
            Account = new Account(Info, RuleTable);
        }

        #endregion Constructor

        #region public method

        /// <summary>
        /// 執行與語言相關的變更
        /// </summary>
        public void LanguageChange()
        {
            Info.LanguageChange();
            Query.LanguageChange();
            SetWriteTime.LanguageChange();
            Account.LanguageChange();
        }

        #endregion public method
    }
}
