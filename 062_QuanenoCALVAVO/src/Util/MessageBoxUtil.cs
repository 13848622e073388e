using Quaneno.Core;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace Quaneno.CALVAVO.Util
{
    /// <summary>
    /// message box helper static class.
    /// </summary>
    internal static class MessageBoxUtil
    {

        #region Field(s)
        /// <summary>
        /// 錯誤碼 正規化.
        /// Error code normalization.
        /// </summary>
        private static readonly Regex ERROR_CODE_REGEX = new Regex(@"^(?<Error>E{1})|(?<Warning>W{1})|(?<Information>I{1})");

        /// <summary>
        /// 訊息集合
        /// Message collection
        /// </summary>
        private static readonly Dictionary<MessageSeverity, Tuple<MessageBoxImage, string>> MESSAGE_COOLECTION = new Dictionary<MessageSeverity, Tuple<MessageBoxImage, string>>()
        {
            {MessageSeverity.Error,Tuple.Create(MessageBoxImage.Error,nameof(MessageSeverity.Error))},
            {MessageSeverity.Warning,Tuple.Create(MessageBoxImage.Warning,nameof(MessageSeverity.Warning))},
            {MessageSeverity.Information,Tuple.Create(MessageBoxImage.Information,nameof(MessageSeverity.Information))},
        };

        #endregion Field(s)

        #region MessageBoxShow
        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="type">The Error Type.</param>
        /// <param name="parameter">Error parameters</param>
        internal static MessageBoxResult MessageBoxShow(this ErrorCode type, params object[] parameter)
        {
            // Delegates with OK so that calls with only parameters bind here and not to the button
            // overload.
            return MessageBoxShow(type, MessageBoxButton.OK, parameter);
        }

        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="owner">set owner window</param>
        /// <param name="type">The Error Type.</param>
        /// <param name="parameter">Error parameters</param>
        internal static MessageBoxResult MessageBoxShow(this Window owner, ErrorCode type, params object[] parameter)
        {
            return MessageBoxShow(owner, type, MessageBoxButton.OK, parameter);
        }

        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="type">The Error Type.</param>
        /// <param name="messageBoxButton">Error button</param>
        /// <param name="parameter">Error parameters</param>
        internal static MessageBoxResult MessageBoxShow(this ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            return MessageBoxShow(new[] { type }, messageBoxButton, parameter);
        }

        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="types">The Error Type.</param>
        /// <param name="messageBoxButton">Error button</param>
        /// <param name="parameter">Error parameters</param>
        internal static MessageBoxResult MessageBoxShow(this ErrorCode[] types, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            // Each code becomes one line; an empty message is replaced by the code name, so "E001"
            // gives "E001 not error message string.".
            string strMessage = string.Join("\n", types.Select(type => new { type, message = type.GetMaessage(parameter) })
                                                       .Select(e =>
                                                       {
                                                           return !string.IsNullOrEmpty(e.message) ? MessageUtil.StringHeadToUpper(e.message) : MessageUtil.StringHeadToUpper($"{e.type} not error message string.");
                                                       }).ToList()
                                          );
            // The icon comes from the first code only, so order the array with the most severe
            // code first; an empty array throws here.
            return MessageBox.Show(strMessage
                                  , GlobalAssemblyInfo.Product
                                  , messageBoxButton
                                  , types[0].GetMessageBoxImage()
                                  );
        }

        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="owner">set owner window</param>
        /// <param name="type">The Error Type.</param>
        /// <param name="messageBoxButton">Error button</param>
        /// <param name="parameter">Error parameters</param>
        internal static MessageBoxResult MessageBoxShow(this Window owner, ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            return MessageBoxShow(owner, new[] { type }, messageBoxButton, parameter);
        }

        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="owner">set owner window</param>
        /// <param name="types">The Error Type.</param>
        /// <param name="messageBoxButton">Error button</param>
        /// <param name="parameter">Error parameters</param>
        internal static MessageBoxResult MessageBoxShow(this Window owner, ErrorCode[] types, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            // Same text building as the ownerless overload, but the sequence is joined without
            // ToList.
            string strMessage = string.Join("\n", types.Select(type => new { type, message = type.GetMaessage(parameter) })
                                                       .Select(e =>
                                                       {
                                                           return !string.IsNullOrEmpty(e.message) ? MessageUtil.StringHeadToUpper(e.message) : MessageUtil.StringHeadToUpper($"{e.type} not error message string.");
                                                       } )
                                          );
            // Passing owner centres the box on that window and makes it modal to it.
            return MessageBox.Show(owner,
                                   strMessage,
                                   GlobalAssemblyInfo.Product,
                                   messageBoxButton,
                                   types[0].GetMessageBoxImage()
                                  );
        }

        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="text">The Error text.</param>
        /// <param name="messageBox">Error button</param>
        internal static MessageBoxResult ErrorMessageBoxShow(string text, MessageBoxButton messageBox = MessageBoxButton.OK)
        {
            // Hand is the same image value as Error.
            return MessageBoxShow(text, MessageBoxImage.Hand, messageBox);
        }

        /// <summary>
        /// 錯誤訊息提示功能.
        /// Error message prompt.
        /// </summary>
        /// <param name="owner">set owner window</param>
        /// <param name="text">The Error text.</param>
        internal static MessageBoxResult ErrorMessageBoxShow(this Window owner, string text)
        {
            return MessageBoxShow(owner, text, MessageBoxImage.Hand);
        }

        /// <summary>
        /// 警告訊息提示功能.
        /// Warning message prompt.
        /// </summary>
        /// <param name="text">The Warning text.</param>
        internal static MessageBoxResult WarningMessageBoxShow(string text)
        {
            // Exclamation is the same image value as Warning.
            return MessageBoxShow(text, MessageBoxImage.Exclamation, MessageBoxButton.OK);
        }

        /// <summary>
        /// 警告訊息提示功能.
        /// Warning message prompt.
        /// </summary>
        /// <param name="owner">set owner window</param>
        /// <param name="text">The Warning text.</param>
        internal static MessageBoxResult WarningMessageBoxShow(this Window owner, string text)
        {
            return MessageBoxShow(owner, text, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// 提示訊息提示功能.
        /// Message prompt.
        /// </summary>
        /// <param name="text">The Message text.</param>
        /// <param name="image">Message image</param>
        /// <param name="messageBox">Message button</param>
        private static MessageBoxResult MessageBoxShow(string text, MessageBoxImage image, MessageBoxButton messageBox = MessageBoxButton.OK)
        {
            // The first letter is capitalised, so both "port busy" and "Port busy" show "Port
            // busy".
            return MessageBox.Show(MessageUtil.StringHeadToUpper(text), GlobalAssemblyInfo.Product, messageBox, image);
        }

        /// <summary>
        /// 提示訊息提示功能.
        /// Message prompt.
        /// </summary>
        /// <param name="owner">set owner window</param>
        /// <param name="text">The Message text.</param>
        /// <param name="image">Message image</param>
        private static MessageBoxResult MessageBoxShow(this Window owner, string text, MessageBoxImage image)
        {
            return MessageBox.Show(owner, MessageUtil.StringHeadToUpper(text), GlobalAssemblyInfo.Product, MessageBoxButton.OK, image);
        }

        #endregion MessageBoxShow

        #region Method(s)

        /// <summary>
        /// 訊匹嚴重性返回MessageBoxImage類型
        /// Message severity returns MessageBoxImage type.
        /// </summary>
        /// <param name="type">The Error Type.</param>
        /// <returns>MessageBoxImage</returns>
        private static MessageBoxImage GetMessageBoxImage(this ErrorCode type)
        {
            MessageSeverity severity = type.GetMessageSeverity();
            // Any severity without a table entry falls back to the Information icon.
            return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(severity) ? severity : MessageSeverity.Information].Item1;
        }

        /// <summary>
        /// from 錯誤碼 取得 訊息嚴重性
        /// Get message severity from error code
        /// </summary>
        /// <param name="type">The Error Type.</param>
        /// <returns>MessageSeverity</returns>
        private static MessageSeverity GetMessageSeverity(this ErrorCode type)
        {
            var searchResult = MESSAGE_COOLECTION
                               .FirstOrDefault((item) => ERROR_CODE_REGEX.Match(Convert.ToString(type)).Groups[item.Value.Item2].Success);
            // A default KeyValuePair has a null Value, which marks that nothing matched, so the
            // result is Information.
            return searchResult.Value != null ? searchResult.Key : MessageSeverity.Information;
        }

        #endregion Method(s)

    }
}
