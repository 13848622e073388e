using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Forms = System.Windows.Forms;
namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// 訊息盒工廠
    /// </summary>
    internal static class MessageBoxFactory
    {
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="type">錯誤代號作為訊息盒的類型</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(ErrorCode type, params object[] parameter)
        {
            // A single code is wrapped in an array so it follows the same path as several codes,
            // using OK as the button.
            return MessageBoxShow(new[] { type }, MessageBoxButton.OK, parameter);
        }
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="owner">作為訊息盒依附的對像</param>
        /// <param name="type">硬體錯誤代號作為訊息盒的類型</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode type, params object[] parameter)
        {
            // Uses OK as the button and forwards to the overload that takes a button.
            return MessageBoxShow(owner, type, MessageBoxButton.OK, parameter);
        }
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="types">錯誤代號群作為訊息盒的集合</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(ErrorCode[] types, params object[] parameter)
        {
            return MessageBoxShow(types, MessageBoxButton.OK, parameter);
        }
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="owner">作為訊息盒依附的對像</param>
        /// <param name="types">硬體錯誤代號群作為訊息盒的集合</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode[] types, params object[] parameter)
        {
            // Uses OK as the button and forwards to the overload that takes a button.
            return MessageBoxShow(owner, types, MessageBoxButton.OK, parameter);
        }
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="type">錯誤代號作為訊息盒的類型</param>
        /// <param name="messageBoxButton">訊息盒的按鈕</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            return MessageBoxShow(new[] { type }, messageBoxButton, parameter);
        }
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="owner">作為訊息盒依附的對像</param>
        /// <param name="type">錯誤代號作為訊息盒的類型</param>
        /// <param name="messageBoxButton">訊息盒的按鈕</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            return MessageBoxShow(owner, new[] { type }, messageBoxButton, parameter);
        }
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="types">錯誤代號群作為訊息盒的集合</param>
        /// <param name="messageBoxButton">訊息盒的按鈕</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(ErrorCode[] types, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            // Each code becomes one line, with the same parameters applied to every message. A
            // code with no text shows as a placeholder line instead of an empty one.
            var errorMessageList = types.Select(type => new { type, message = MessageFactory.GetMessage(type, parameter) }).Select(entry => !string.IsNullOrEmpty(entry.message) ? StringHeadToUpper(MessageFactory.GetMessage(entry.type, parameter)) : StringHeadToUpper(string.Format("{0} not error message string.", entry.type))).ToList();
            // The icon comes only from the first code, so an empty array throws, and the order of
            // codes decides the icon.
            return MessageBox.Show(string.Join("\n", errorMessageList), Forms.Application.ProductName, messageBoxButton, types[0].GetMessageBoxImage());
        }
        /// <summary>
        /// 依據類型顯示胡訊息句
        /// </summary>
        /// <param name="owner">作為訊息盒依附的對像</param>
        /// <param name="types">錯誤代號群作為訊息盒的集合</param>
        /// <param name="messageBoxButton">訊息盒的按鈕</param>
        /// <param name="parameter">訊息的參數</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode[] types, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            // Works the same as the overload without an owner, but the box is attached to the
            // owner window.
            var errorMessageList = types.Select(type => new { type, message = MessageFactory.GetMessage(type, parameter) }).Select(entry => !string.IsNullOrEmpty(entry.message) ? StringHeadToUpper(MessageFactory.GetMessage(entry.type, parameter)) : StringHeadToUpper(string.Format("{0} not error message string.", entry.type))).ToList();
            // The icon comes only from the first code, so an empty array throws.
            return MessageBox.Show(owner, string.Join("\n", errorMessageList), Forms.Application.ProductName, messageBoxButton, types[0].GetMessageBoxImage());
        }
        /// <summary>
        /// 錯誤訊息盒
        /// </summary>
        /// <param name="text">顯示的訊息</param>
        /// <param name="messageBoxButton">訊息盒的按鈕</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult ErrorMessageBoxShow(string text, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            // MessageBoxImage.Hand is the same icon as the Error icon.
            return MessageBox.Show(StringHeadToUpper(text), Forms.Application.ProductName, messageBoxButton, MessageBoxImage.Hand);
        }
        /// <summary>
        /// 錯誤訊息盒
        /// </summary>
        /// <param name="owner">作為訊息盒依附的對像</param>
        /// <param name="text">顯示的訊息</param>
        /// <param name="messageBoxButton">訊息盒的按鈕</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult ErrorMessageBoxShow(Window owner, string text, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            return MessageBox.Show(owner, StringHeadToUpper(text), Forms.Application.ProductName, messageBoxButton, MessageBoxImage.Hand);
        }
        /// <summary>
        /// 警告訊息盒
        /// </summary>
        /// <param name="owner">作為訊息盒依附的對像</param>
        /// <param name="text">顯示的訊息</param>
        /// <returns>MessageBoxResult Class</returns>
        internal static MessageBoxResult WarningMessageBoxShow(Window owner, string text)
        {
            return MessageBox.Show(owner, StringHeadToUpper(text), Forms.Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        /// <summary>
        /// 錯誤代號的嚴重性比對
        /// </summary>
        private static readonly Regex ERROR_CODE_REGEX = new Regex("^(?<Error>E{1})|(?<Warning>W{1})|(?<Information>I{1})");
        /// <summary>
        /// 取得訊息盒的圖示
        /// </summary>
        /// <param name="type">錯誤代號</param>
        /// <returns>MessageBoxImage類型</returns>
        private static MessageBoxImage GetMessageBoxImage(this ErrorCode type)
        {
            var key = type.GetMessageSeverity();
            // Any severity not in the collection falls back to the Information icon.
            return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(key) ? key : MessageSeverity.Information].Item1;
        }
        /// <summary>
        /// 取得嚴重性
        /// </summary>
        /// <param name="type">錯誤類型</param>
        /// <returns>嚴重性</returns>
        private static MessageSeverity GetMessageSeverity(this ErrorCode type)
        {
            // Takes the first entry whose group matched, in the order the dictionary lists them,
            // so Error is checked before Warning and Information.
            var result = MESSAGE_COOLECTION.FirstOrDefault(item => ERROR_CODE_REGEX.Match(Convert.ToString(type)).Groups[item.Value.Item2].Success);
            // A non-match gives a default pair whose Value is null, which is how "no severity
            // found" is detected.
            return result.Value != null ? result.Key : MessageSeverity.Information;
        }
        /// <summary>
        /// 設定訊息集合
        /// </summary>
        private static readonly Dictionary<MessageSeverity, Tuple<MessageBoxImage, string>> MESSAGE_COOLECTION = new Dictionary<MessageSeverity, Tuple<MessageBoxImage, string>>()
        {
            {MessageSeverity.Error,new Tuple<MessageBoxImage, string>(MessageBoxImage.Hand,"Error") },
            {MessageSeverity.Warning,new Tuple<MessageBoxImage, string>(MessageBoxImage.Exclamation,"Warning") },
            {MessageSeverity.Information,new Tuple<MessageBoxImage, string>(MessageBoxImage.Asterisk,"Information") }
        };
        /// <summary>
        /// 字串開頭大寫
        /// </summary>
        /// <param name="text">傳入的文字</param>
        /// <returns>結果字串</returns>
        private static string StringHeadToUpper(this string text)
        {
            // A null text throws here; an empty text gives an empty string.
            if (text.Length<=0)
                return string.Empty;
            // Only the first character is uppercased, using the current culture; the rest is kept
            // as it is. For example, "file missing" becomes "File missing".
            return text.Substring(0, 1).ToUpper() + (text.Length > 1 ? text.Substring(1) : string.Empty);
        }
    }
}
