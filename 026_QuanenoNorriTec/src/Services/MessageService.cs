using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Services
{
    /// <summary>
    /// 报错对话框服务
    /// </summary>
    internal static class MessageService
    {
        /// <summary>
        /// 错误类型
        /// </summary>
        internal enum MeaasgeType { ContentChange = 0 };

        /// <summary>
        /// Get the message of error
        /// </summary>
        /// <param name="type">error type</param>
        /// <returns>messsge</returns>
        internal static string GetMessage(MeaasgeType type)
        {
            // Any value other than ContentChange gets a generic fallback text.
            switch (type)
            {
                case MeaasgeType.ContentChange:
                    return @"Contents have been changed. Save?";
                default:
                    return @"Unknow error.";
            }
        }
        /// <summary>
        /// Get the message box icon
        /// </summary>
        /// <param name="type">the type of exception</param>
        /// <returns>message box icon</returns>
        public static MessageBoxIcon GetMessageIcon(MeaasgeType type)
        {
            // Icons follow the same split as the texts. A content change uses a warning icon and
            // every other value uses an error icon.
            switch(type)
            {
                case MeaasgeType.ContentChange:
                    return MessageBoxIcon.Exclamation;
                default:
                    return MessageBoxIcon.Error;
            }
        }
        /// <summary>
        /// Shows the message
        /// </summary>
        /// <param name="type">the type of exception</param>
        /// <param name="messageBoxButtons">message box buttons</param>
        public static DialogResult ShowMessageDilaog(MeaasgeType type, MessageBoxButtons messageBoxButtons)
        {
            // Text and icon are both chosen from the one type value, so they always match.
            return ShowMessageDilaog(GetMessage(type), messageBoxButtons, GetMessageIcon(type));
        }

        public static DialogResult ShowMessageDilaog(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
              // The message, buttons and icon are ignored, and every caller receives OK.
              return DialogResult.OK;
        }
    }
}
