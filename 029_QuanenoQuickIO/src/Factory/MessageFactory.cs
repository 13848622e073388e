/*
 * Builds localized message text and message boxes from `ErrorCode` values. `GetMaessage` reloads
 * the message table whenever the thread's culture changes. It then looks up the text by the code's
 * enum name and formats it with the caller's arguments. Both `MessageBoxShow` overloads capitalize
 * that text, and they show a fallback when no entry exists. They pick an icon from a severity that
 * the regex derives from the code's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Threading;
using Quaneno.Globalization;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Factory
{
    internal static class MessageFactory
    {
        /// <summary>
        /// Maps culture names to resource strings. This one static instance is shared by every
        /// call, and `GetMaessage` switches its culture.
        /// </summary>
        private static readonly MessageCollection _messagesCollection = new MessageCollection(new Dictionary<string, string>
        {
            {   "en-US", Quick_IO.Properties.Resources.Quaneno_QuickIO_Message_en_US    },
            {   "zh-TW", Quick_IO.Properties.Resources.Quaneno_QuickIO_Message_zh_TW    },
            {   "zh-CN", Quick_IO.Properties.Resources.Quaneno_QuickIO_Message_zh_CN    },
        });

        /// <summary>
        /// Group names match the `Item2` labels in `MESSAGE_COOLECTION`, so a label can select its
        /// own group; for example, a code whose text starts with W succeeds on the Warning group.
        /// </summary>
        private static readonly Regex ERROR_CODE_REGEX = new Regex(@"^(?<Error>E{1})|(?<Warning>W{1})|(?<Information>I{1})");

        /// <summary>
        /// Each severity holds its message-box icon and the regex group name that identifies it.
        /// </summary>
        private static readonly Dictionary<MessageSeverity, Tuple<MessageBoxImage, string>> MESSAGE_COOLECTION = new Dictionary<MessageSeverity, Tuple<MessageBoxImage, string>>
        {
            {   MessageSeverity.Error,          new Tuple<MessageBoxImage, string>(MessageBoxImage.Hand         , "Error"      )    },
            {   MessageSeverity.Warning,        new Tuple<MessageBoxImage, string>(MessageBoxImage.Exclamation  , "Warning"    )    },
            {   MessageSeverity.Information,    new Tuple<MessageBoxImage, string>(MessageBoxImage.Asterisk     , "Information")    },
        };

        /// <summary>
        /// The culture is compared by LCID, so the table reloads only on a change. A missing key
        /// yields an empty string. `string.Format` throws if the text has more placeholders than
        /// `parameter` supplies.
        /// </summary>
        internal static string GetMaessage(this ErrorCode code, params object[] parameter)
        {
            if ((null == _messagesCollection.CultureInfo) || (_messagesCollection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID))
                _messagesCollection.ChangeCulture(Thread.CurrentThread.CurrentCulture);

            if (!_messagesCollection.Items.ContainsKey(Convert.ToString(code)))
                return string.Empty;
            else
                return string.Format(_messagesCollection.Items[Convert.ToString(code)], parameter);
        }
        /// <summary>
        /// Shows the message owned by `window`, or "&lt;code&gt; not error message string." when
        /// there is no entry. The title is the WinForms product name.
        /// </summary>
        internal static MessageBoxResult MessageBoxShow(this ErrorCode type, Window window, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter) => MessageBox.Show(window, GetMaessage(type, parameter) != string.Empty ? StringHeadToUpper(GetMaessage(type, parameter)) : StringHeadToUpper(Convert.ToString(type) + " not error message string."), System.Windows.Forms.Application.ProductName, messageBoxButton, GetMessageBoxImage(type));

        /// <summary>
        /// Same as the overload above, but the box has no owner window.
        /// </summary>
        internal static MessageBoxResult MessageBoxShow(this ErrorCode type, MessageBoxButton messageBoxButton = MessageBoxButton.OK, params object[] parameter) => MessageBox.Show(GetMaessage(type, parameter) != string.Empty ? StringHeadToUpper(GetMaessage(type, parameter)) : StringHeadToUpper(Convert.ToString(type) + " not error message string."), System.Windows.Forms.Application.ProductName, messageBoxButton, GetMessageBoxImage(type));

        /// <summary>
        /// For example, "abc" becomes "Abc", "a" becomes "A", and "" stays "". `ToUpper` uses the
        /// current culture.
        /// </summary>
        private static string StringHeadToUpper(this string text) => text.Length > 0 ? text.Substring(0, 1).ToUpper() + (text.Length > 1 ? text.Substring(1) : string.Empty) : string.Empty;

        private static MessageBoxImage GetMessageBoxImage(this ErrorCode type)
        {
            MessageSeverity level = GetMessageSeverity(type);
            // Any severity missing from the table falls back to the Information icon.
            return MESSAGE_COOLECTION[MESSAGE_COOLECTION.ContainsKey(level) ? level : MessageSeverity.Information].Item1;
        }

        private static MessageSeverity GetMessageSeverity(this ErrorCode type)
        {
            // When no entry's group succeeds, `FirstOrDefault` returns a default pair whose
            // `Value` is null, and this maps to Information.
            KeyValuePair<MessageSeverity, Tuple<MessageBoxImage, string>> kvp = MESSAGE_COOLECTION.FirstOrDefault(item => ERROR_CODE_REGEX.Match(Convert.ToString(type)).Groups[item.Value.Item2].Success);
            return kvp.Value != null ? kvp.Key : MessageSeverity.Information;
        }
    }
}
