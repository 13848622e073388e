/*
 * Turns ErrorCode values into message text, a title and icons, and either shows them in a WPF
 * message box captioned with the Windows Forms product name or gathers them, grouped by title, in
 * a list of VoiceEncoderMessage. Severity comes from the code's name through ERROR_CODE_REGEX; the
 * matched group name selects a MESSAGE_COOLECTION entry that supplies the drawing icon, the box
 * image and the XML node name of the localized title. Codes that match no group are treated as
 * Information.
 */
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace Quaneno.VoiceEncoder
{
    internal static class MessageBoxFactory
    {
        private readonly static Regex ERROR_CODE_REGEX = new Regex(@"^(?<Error>E{1})|(?<Warning>W{1})|(?<Information>I{1})");
        /// <summary>
        /// Item3 serves twice: as the regex group name that detects the severity and as the XML
        /// node name for the title.
        /// </summary>
        private readonly static Dictionary<MessageSeverity, (Icon, MessageBoxImage, string)> MESSAGE_COOLECTION = new Dictionary<MessageSeverity, (Icon, MessageBoxImage, string)>()
        {
            [MessageSeverity.Error] = (SystemIcons.Error, MessageBoxImage.Hand, "Error"),
            [MessageSeverity.Warning] = (SystemIcons.Warning, MessageBoxImage.Exclamation, "Warning"),
            [MessageSeverity.Information] = (SystemIcons.Information, MessageBoxImage.Asterisk, "Information"),
        };

        /// <summary>
        /// Entries are keyed by title: text with an existing title is appended to that entry,
        /// otherwise a new entry is created, and only then is systemIcon used.
        /// </summary>
        internal static void SetMessage(this List<VoiceEncoderMessage> messages, string title, string message, Icon systemIcon = default)
        {
            var messageItem = messages.FirstOrDefault(item => item.Title.Value == title);
            if (messageItem == default) messages.Add(new VoiceEncoderMessage(title, message, systemIcon));
            else messageItem.Messages.Value.Add(message);
        }
        /// <summary>
        /// Free text is filed under E0000's title and icon, which places it with the Error
        /// messages.
        /// </summary>
        internal static void SetErrorMessage(this List<VoiceEncoderMessage> messages, string message) { messages.SetMessage(ErrorCode.E0000.GetMessageTitle(), message, ErrorCode.E0000.GetMaessageSystemIcon()); }
        internal static void SetMessage(this List<VoiceEncoderMessage> messages, ErrorCode type, params object[] parameter) { messages.SetMessage(type.GetMessageTitle(), MessageFactory.GetMaessage(type, parameter), type.GetMaessageSystemIcon()); }

        /// <summary>
        /// With no button argument, format parameters bind here and the box shows OK; a
        /// MessageBoxButton as the second argument selects the longer overload instead.
        /// </summary>
        internal static MessageBoxResult MessageBoxShow(ErrorCode type, params object[] parameter) { return MessageBoxShow(type, MessageBoxButton.OK, parameter); }
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode type, params object[] parameter) { return MessageBoxShow(owner, type, MessageBoxButton.OK, parameter); }
        internal static MessageBoxResult MessageBoxShow(ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            return MessageBox.Show(ChangeMessage(type, MessageFactory.GetMaessage(type, parameter)), System.Windows.Forms.Application.ProductName, messageBoxButton, type.GetMessageBoxImage());
        }
        internal static MessageBoxResult MessageBoxShow(Window owner, ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter)
        {
            return MessageBox.Show(owner, ChangeMessage(type, MessageFactory.GetMaessage(type, parameter)), System.Windows.Forms.Application.ProductName, messageBoxButton, type.GetMessageBoxImage());
        }
        /// <summary>
        /// These take ready text, only capitalizing its first letter, and use a fixed image rather
        /// than one derived from an ErrorCode.
        /// </summary>
        internal static MessageBoxResult ErrorMessageBoxShow(string text) { return MessageBox.Show(text.StringHeadToUpper(), System.Windows.Forms.Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Error); }
        internal static MessageBoxResult WarningMessageBoxShow(string text) { return MessageBox.Show(text.StringHeadToUpper(), System.Windows.Forms.Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation); }
        internal static MessageBoxResult ErrorMessageBoxShow(Window owner, string text) { return MessageBox.Show(owner, text.StringHeadToUpper(), System.Windows.Forms.Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Error); }
        internal static MessageBoxResult WarningMessageBoxShow(Window owner, string text) { return MessageBox.Show(owner, text.StringHeadToUpper(), System.Windows.Forms.Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation); }

        private static MessageBoxImage GetMessageBoxImage(this ErrorCode type) { var messageSeverity = type.GetMessageSeverity(); return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(messageSeverity) ? messageSeverity : MessageSeverity.Information].Item2; }
        /// <summary>
        /// The title is the language XML node named after the severity, e.g. "//Warning"; a missing
        /// node gives an empty title.
        /// </summary>
        private static string GetMessageTitle(this ErrorCode type) { var messageSeverity = type.GetMessageSeverity(); return ((System.Windows.Data.XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"]).GetXmlDataProviderString($"//{MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(messageSeverity) ? messageSeverity : MessageSeverity.Information].Item3}"); }
        private static Icon GetMaessageSystemIcon(this ErrorCode type) { var messageSeverity = type.GetMessageSeverity(); return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(messageSeverity) ? messageSeverity : MessageSeverity.Information].Item1; }
        private static MessageSeverity GetMessageSeverity(this ErrorCode type)
        {
            // Each entry's Item3 is tested as a group of the match on the code's name, e.g. E000E
            // succeeds on the Error group. When none succeeds, FirstOrDefault returns a default
            // pair whose tuple equals the default, so Information is chosen.
            var messageSeverity = MESSAGE_COOLECTION.FirstOrDefault(item => ERROR_CODE_REGEX.Match(Convert.ToString(type)).Groups[item.Value.Item3].Success);
            return messageSeverity.Value != default((Icon, MessageBoxImage, string)) ? messageSeverity.Key : MessageSeverity.Information;
        }
        /// <summary>
        /// Empty text is replaced by the code's name with a notice, e.g. "E000E not error message
        /// string.".
        /// </summary>
        private static string ChangeMessage(ErrorCode type, string message) { return message != string.Empty ? message.StringHeadToUpper() : $"{type} not error message string.".StringHeadToUpper(); }
        /// <summary>
        /// Upper-cases only the first character: "file missing" becomes "File missing", "a" becomes
        /// "A", and an empty string stays empty.
        /// </summary>
        private static string StringHeadToUpper(this string text) { return text.Length > 0 ? $"{text.Substring(0, 1).ToUpper()}{(text.Length > 1 ? text.Substring(1) : string.Empty)}" : string.Empty; }
    }
}
