/*
 * Builds and shows the tool's user messages from ErrorCode values or plain text. An ErrorCode's
 * severity is read from its enum name through ERROR_CODE_REGEX. That severity selects an entry in
 * MESSAGE_COOLECTION, which supplies the icon, the MessageBoxImage, and a string used both as the
 * regex group name and as the XPath node of the localized title. Message texts come from
 * MessageFactory.GetMaessage and are either merged into SpiEncoderMessage lists or joined into one
 * dialog titled "SPI_Encoder". When Settings.LimitShowUi is set, no dialog appears: the show
 * methods throw an Exception carrying the text or return without showing anything.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Quaneno.Core;
using Quaneno.SpiEncoder.Collection;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Factory
{
	internal static class MessageBoxFactory
	{
		#region フィールド

		//エラー群
		private static readonly Regex ERROR_CODE_REGEX = new Regex("^(?<Error>E{1})|(?<Warning>W{1})|(?<Information>I{1})");
		#endregion

		#region 内部メソッド

		//エラー文追加
		internal static void SetMessage(this List<SpiEncoderMessage> messages, string title, string message, Icon systemIcon = null)
		{
			//複数回呼び出されたときタイトル同じなら改行して文章格納
			var mesage = messages.FirstOrDefault(item => item.Title.Value == title);
			// Entries are merged by title: a matching entry gets the new text appended to its
			// Messages list, and the systemIcon of this later call is not used; otherwise a new
			// entry is added. For example, two calls with the same title yield one entry holding
			// two texts.
			if(mesage == null)
				messages.Add(new SpiEncoderMessage(title, message, systemIcon));
			else
				mesage.Messages.Value.Add(message);
		}

		internal static void SetErrorMessage(this List<SpiEncoderMessage> messages, string message)
		{
			// Uses the title and icon derived from the severity of ErrorCode.None, so all free
			// text is grouped under that one title.
			messages.SetMessage(ErrorCode.None.GetMessageTitle(), message, ErrorCode.None.GetMaessageSystemIcon());
		}

		//エラー文追加
		internal static void SetMessage(this List<SpiEncoderMessage> messages, ErrorCode type, params object[] parameter)
		{
			// Title and icon both depend only on the code's severity, so every code of the same
			// severity lands in one merged entry.
			messages.SetMessage(
				type.GetMessageTitle(),
				MessageFactory.GetMaessage(type, parameter),
				type.GetMaessageSystemIcon()
				);
		}
		#region コレクション取得

		//MessageSeverityコレクション
		private static readonly Dictionary<MessageSeverity, Tuple<Icon, MessageBoxImage, string>> MESSAGE_COOLECTION = new Dictionary<MessageSeverity, Tuple<Icon, MessageBoxImage, string>>(){
			{MessageSeverity.Error, Tuple.Create(SystemIcons.Error, MessageBoxImage.Hand, "Error")},
			{MessageSeverity.Warning, Tuple.Create(SystemIcons.Warning, MessageBoxImage.Exclamation, "Warning")},
			{MessageSeverity.Information, Tuple.Create(SystemIcons.Information, MessageBoxImage.Asterisk, "Information")}
		};

		//MessageSeverityを指定してタイトル文字列取得
		private static string GetMessageTitle(this ErrorCode type)
		{
			var severity = type.GetMessageSeverity();
			// Item3 of the severity entry, for example "Error", becomes the XPath "//Error",
			// looked up in the XmlLanguageDataProvider resource of the running Application.
			// Application.Current must therefore exist and hold that key. The ContainsKey fallback
			// to Information only matters for a severity absent from MESSAGE_COOLECTION.
			return GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"],
													   string.Format("//{0}", MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(severity) ? severity : MessageSeverity.Information].Item3));
		}

		//MessageSeverityを指定して画像設定
		private static Icon GetMaessageSystemIcon(this ErrorCode type)
		{
			var severity = type.GetMessageSeverity();
			return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(severity) ? severity : MessageSeverity.Information].Item1;
		}
		#endregion
		#region MessageBoxShow

		internal static MessageBoxResult MessageBoxShow(this ErrorCode type, params object[] parameter)
		{
			return type.MessageBoxShow(MessageBoxButton.OK, parameter);
		}

		internal static MessageBoxResult MessageBoxShow(this Window owner, ErrorCode type, params object[] parameter)
		{
			return owner.MessageBoxShow(type, MessageBoxButton.OK, parameter);
		}
		
		internal static MessageBoxResult MessageBoxShow(this ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
		{
			// Wraps the single code in an array so that the array overload builds the text and
			// picks the icon.
			return new[] { type }.MessageBoxShow(messageBoxButton, parameter);
		}

		internal static MessageBoxResult MessageBoxShow(this ErrorCode[] types, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
		{
            // Produces one line per code: the code's message, or "<code> not error message
            // string." when the message is null or empty, each passed through StringHeadToUpper.
            // The same parameter array formats every code's message.
            var outputs = (from type in types
                           select new { type, message = MessageFactory.GetMaessage(type, parameter) }).Select(a => string.IsNullOrEmpty(a.message) ? string.Format("{0} not error message string.", a.type).StringHeadToUpper() : a.message.StringHeadToUpper()).ToList();
            // Under LimitShowUi only types[0] decides the outcome. A Hand image (Error severity),
            // or any code when WarningToError is set, throws an Exception with all lines joined by
            // newlines; otherwise Yes is returned without asking. An empty array fails when
            // types[0] is read.
            if (Settings.LimitShowUi)
            {
                if (types[0].GetMessageBoxImage() == MessageBoxImage.Hand || Settings.WarningToError)
                    throw new Exception(string.Join("\n", outputs));
                else
                    return MessageBoxResult.Yes;
            }
            else
            {
                // The dialog icon also comes from types[0] alone, whatever the severities of the
                // later codes.
                return MessageBox.Show(string.Join("\n", outputs), "SPI_Encoder", messageBoxButton, types[0].GetMessageBoxImage());
            }
		}

		internal static MessageBoxResult MessageBoxShow(this Window owner, ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
		{
			return owner.MessageBoxShow(new[] { type }, messageBoxButton, parameter);
		}

		internal static MessageBoxResult MessageBoxShow(this Window owner, ErrorCode[] types, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
		{
            // Same text building and LimitShowUi handling as the ownerless array overload; the
            // only difference is that the shown dialog is owned by owner.
            var outputs = (from type in types
                           select new { type, message = MessageFactory.GetMaessage(type, parameter) }).Select(a => string.IsNullOrEmpty(a.message) ? string.Format("{0} not error message string.", a.type).StringHeadToUpper() : a.message.StringHeadToUpper()).ToList();
			if(Settings.LimitShowUi)
            {
                if (types[0].GetMessageBoxImage() == MessageBoxImage.Hand || Settings.WarningToError)
                    throw new Exception(string.Join("\n", outputs));
                else
                    return MessageBoxResult.Yes;
			}
			else
			{
                return MessageBox.Show(owner, string.Join("\n", outputs), "SPI_Encoder", messageBoxButton, types[0].GetMessageBoxImage());
			}
		}

		//指定したエラーが発生し、メッセージボックスを表示
		internal static MessageBoxResult ErrorMessageBoxShow(string text, MessageBoxButton messageBox = MessageBoxButton.OK)
		{
			return MessageBoxShow(text, MessageBoxImage.Hand, messageBox);
		}

		internal static MessageBoxResult ErrorMessageBoxShow(this Window owner, string text)
		{
			return owner.MessageBoxShow(text, MessageBoxImage.Hand);
		}

		//警告メッセージボックスを表示
		internal static MessageBoxResult WarningMessageBoxShow(string text)
		{
			return MessageBoxShow(text, MessageBoxImage.Exclamation, MessageBoxButton.OK);
		}

		internal static MessageBoxResult WarningMessageBoxShow(this Window owner, string text)
		{
			return owner.MessageBoxShow(text, MessageBoxImage.Exclamation);
		}
		
		//メッセージボックスを表示
		private static MessageBoxResult MessageBoxShow(string text, MessageBoxImage image, MessageBoxButton messageBox = MessageBoxButton.OK)
		{
			// Unlike the ErrorCode overloads, plain text throws under LimitShowUi regardless of
			// its image, so text passed to WarningMessageBoxShow also becomes an Exception.
			if(Settings.LimitShowUi)
				throw new Exception(text.StringHeadToUpper());
			else
				return MessageBox.Show(text.StringHeadToUpper(), "SPI_Encoder", messageBox, image);
		}

		private static MessageBoxResult MessageBoxShow(this Window owner, string text, MessageBoxImage image)
		{
			if(Settings.LimitShowUi)
				throw new Exception(text.StringHeadToUpper());
			else
				return MessageBox.Show(owner, text.StringHeadToUpper(), "SPI_Encoder", MessageBoxButton.OK, image);
		}

		//MessageSeverityを指定してメッセボックスのタイプ設定
		private static MessageBoxImage GetMessageBoxImage( this ErrorCode type)
		{
			var severity = type.GetMessageSeverity();
			return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(severity) ? severity : MessageSeverity.Information].Item2;
		}

		//MessageSeverity取得
		private static MessageSeverity GetMessageSeverity(this ErrorCode type)
		{
            // The enum name is matched; for example, a name starting with E fills the Error group.
            // The ^ anchor applies only to the E alternative. Because the group names equal the
            // Item3 strings, the first dictionary entry whose group succeeded gives the severity.
            var match = ERROR_CODE_REGEX.Match(Convert.ToString(type));
            var value = MESSAGE_COOLECTION.FirstOrDefault(item => match.Groups[item.Value.Item3].Success);
            // A default KeyValuePair has a null Value, which means no group matched, as when the
            // name has no matching letter; Information is then used.
            if (value.Value != null)
                return value.Key;
            return MessageSeverity.Information;
		}
		#endregion
		#endregion
	}
}
