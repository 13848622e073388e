/*
 * Turns error codes into localized message text and supplies the per-language resource strings.
 * GetMaessage sets the shared collection's culture to the current thread's culture on every call,
 * looks the code up, and fills in the arguments. An unknown code yields an empty string instead of
 * an exception. GetResourcesString returns en-US, zh-CN and zh-TW resources only for the exact
 * ErrorCode name; any other name gets a single en-US entry holding an empty LangSettings XML
 * document.
 */
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Properties;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.OTP_Writing_Times.Core.Service
{
    public static class MessageService
    {
        #region field

        /// <summary>
        /// This single static collection is shared by all callers, so its culture is whatever the
        /// most recent call's thread set.
        /// </summary>
        private static readonly MessageCollection _messages = new MessageCollection();

        #endregion field

        #region Public Method

        public static string GetMaessage(this ErrorCode code, params object[] parameter)
        {
            _messages.CultureInfo = Thread.CurrentThread.CurrentCulture;
            if (_messages.ContainsKey(code))
            {
                // The parameters fill the message's format placeholders in order; a message with a
                // placeholder index beyond the supplied parameters makes string.Format throw
                // FormatException.
                return string.Format(_messages[code], parameter);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得語系文字
        /// </summary>
        /// <param name="value">檔案名稱</param>
        /// <returns>多語系文字</returns>
        public static Dictionary<string, string> GetResourcesString(this string value)
        {
            return value == "Quaneno.OTP_Writing_Times.Core.Collection.ErrorCode."
                ? new Dictionary<string, string>
                {
                    { "en-US", Properties.Resource.Quaneno_OTPWritingTimes_Core_Collection_ErrorCode_Message_en_US },
                    { "zh-CN", Properties.Resource.Quaneno_OTPWritingTimes_Core_Collection_ErrorCode_Message_zh_CN },
                    { "zh-TW", Properties.Resource.Quaneno_OTPWritingTimes_Core_Collection_ErrorCode_Message_zh_TW }
                }
                : new Dictionary<string, string>
                {
                    { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" }
                };
        }

        #endregion Public Method
    }
}
