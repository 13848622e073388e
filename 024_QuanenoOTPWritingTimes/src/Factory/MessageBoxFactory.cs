/*
 * Wrappers around MessageBox.Show use the product name as the caption and start every message with
 * a capital letter. For an ErrorCode, the text comes from MessageService. When that returns an
 * empty string, a fallback text naming the code is shown instead. The icon is found by matching
 * the code's name against a regex of severity letters and looking the severity up in a table.
 */
using System.Windows;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Service;
using Application = System.Windows.Forms.Application;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Linq;
using Tuple = System.Tuple<System.Windows.MessageBoxImage, string>;
using Quaneno.Core;

namespace Quaneno.OTP_Writing_Times.Factory
{
    /// <summary>
    /// メッセージボックス拡張プラスクラス
    /// </summary>
    internal static class MessageBoxFactory
    {
        private static readonly Regex ERROR_CODE_REGEX = new Regex(@"^(?<Error>E{1})|(?<Warning>W{1})|(?<Information>I{1})");
        /// <summary>
        /// Each severity maps to its icon and to the regex group name it matches, which is the
        /// severity's own name.
        /// </summary>
        private static readonly Dictionary<MessageSeverity, Tuple> MESSAGE_COOLECTION = new Dictionary<MessageSeverity, Tuple>
        {
            { MessageSeverity.Error, new Tuple(MessageBoxImage.Hand, nameof(MessageSeverity.Error)) },
            { MessageSeverity.Warning, new Tuple(MessageBoxImage.Exclamation, nameof(MessageSeverity.Warning)) },
            { MessageSeverity.Information, new Tuple(MessageBoxImage.Asterisk, nameof(MessageSeverity.Information)) }
        };

        #region MessageBoxShow
        /// <summary>
        /// メッセージボックス
        /// </summary>
        /// <param name="type">エラーコード</param>
        /// <param name="parameter">パラメーター</param>
        /// <returns></returns>
        internal static MessageBoxResult MessageBoxShow(ErrorCode type, params object[] parameter) => MessageBoxShow(type, MessageBoxButton.OK, parameter);
        /// <summary>
        /// Same as the owner-less overload, but the box is modal to the given window.
        /// </summary>
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode type, params object[] parameter) => MessageBoxShow(owner, type, MessageBoxButton.OK, parameter);
        /// <summary>
        /// An empty message falls back to "{code} not error message string."; both paths go through
        /// StringHeadToUpper.
        /// </summary>
        internal static MessageBoxResult MessageBoxShow(ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter) => MessageBox.Show(MessageService.GetMaessage(type, parameter) is var result && result != string.Empty ? StringHeadToUpper(result) : StringHeadToUpper($"{type} not error message string."), Application.ProductName, messageBoxButton, type.GetMessageBoxImage());
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter) => MessageBox.Show(owner, MessageService.GetMaessage(type, parameter) is var result && result != string.Empty ? StringHeadToUpper(result) : StringHeadToUpper($"{type} not error message string."), Application.ProductName, messageBoxButton, type.GetMessageBoxImage());
        #endregion
        #region ErrorMessageBoxShow
        /// <summary>
        /// エラーメッセージボックス
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <returns></returns>
        internal static MessageBoxResult ErrorMessageBoxShow(string text) => MessageBox.Show(text.StringHeadToUpper(), Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Error);
        /// <summary>
        /// Always uses the Error icon and OK button, whatever the text says.
        /// </summary>
        internal static MessageBoxResult ErrorMessageBoxShow(Window owner, string text) => MessageBox.Show(owner, text.StringHeadToUpper(), Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Error);
        #endregion
        #region InformationMessageBoxShow
        /// <summary>
        /// 情報用メッセージボックス
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <returns></returns>
        internal static MessageBoxResult InformationMessageBoxShow(Window owner, string text) => MessageBox.Show(owner, text.StringHeadToUpper(), Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
        #endregion
        #region GetMessageBoxImage
        /// <summary>
        /// エラーコードによって、用アイコンを返す
        /// </summary>
        /// <param name="type">エラーコード</param>
        /// <returns>メッセージボックス用アイコン</returns>
        private static MessageBoxImage GetMessageBoxImage(this ErrorCode type)
        {
            // Severities missing from the table fall back to Information, so the indexer never
            // throws here.
            MessageSeverity messageSeverity = type.GetMessageSeverity();
            return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(messageSeverity) ? messageSeverity : MessageSeverity.Information].Item1;
        }
        #endregion
        #region GetMessageSeverity
        /// <summary>
        /// Picks the first table entry whose regex group matched the code's name, e.g. "E001"
        /// matches Error and shows Hand; with no match the default pair has a null Value, giving
        /// Information.
        /// </summary>
        private static MessageSeverity GetMessageSeverity(this ErrorCode type) => MESSAGE_COOLECTION.FirstOrDefault(item => ERROR_CODE_REGEX.Match($"{type}").Groups[item.Value.Item2].Success) is var pair && pair.Value != null ? pair.Key : MessageSeverity.Information;
        #endregion
        #region StringHeadToUpper
        /// <summary>
        /// StringType型から最初の文字を大文字に切り替える。
        /// </summary>
        /// <param name="text">StringType型</param>
        /// <returns>先頭が大文字なメッセージ</returns>
        private static string StringHeadToUpper(this string text) => $"{(0 < text.Length ? $"{text.Substring(0, 1).ToUpper()}{(1 < text.Length ? text.Substring(1) : string.Empty)}" : string.Empty)}".Replace("\\n", Environment.NewLine);
        #endregion
    }
}
