/*
 * Turns a bin-buffer error code into message text. It goes through a nested enum whose members
 * mirror the error codes, and each member's GetLanguage call supplies the text. Codes with no case
 * return an empty string.
 */
using Quaneno.BelnoRen.Core;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// MessageTypeWords 訊息類型字詞類別
    /// </summary>
    static class MessageTypeWords
    {
        #region nums
        /// <summary>
        /// The members are named to match BinBufferErrorCode so each code has a text entry to look
        /// up.
        /// </summary>
        internal enum MessageType
        {
            UNKNOWN_ERROR,//未知錯誤
            NOT_MATCH_CHIP,//不匹配芯片
        }
        #endregion
        #region 類別方法
        internal static string GetMessage(Bin.Core.BinBufferErrorCode type)
        {
            switch (type)
            {
                case Bin.Core.BinBufferErrorCode.UNKNOWN_ERROR:
                    return MessageType.UNKNOWN_ERROR.GetLanguage();
                case Bin.Core.BinBufferErrorCode.NOT_MATCH_CHIP:
                    return MessageType.NOT_MATCH_CHIP.GetLanguage();
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
