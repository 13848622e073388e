using System;
using System.Collections.Generic;
using System.Resources;
using System.Text.RegularExpressions;
using Quaneno.Md2FileConverter.Collection;

namespace Quaneno.Md2FileConverter.Utils
{
    /// <summary>
    /// Provides the services for message.
    /// </summary>
    internal static class MessageServices
    {
        private static MessageCollection MESSAGES
        {
            // A new collection is built on every access, so the culture set on one access is not
            // kept for the next.
            get { return new MessageCollection(); }
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <param name="code">Specifies the code type.</param>
        /// <param name="parameter">Specifies the parameters.</param>
        /// <returns>The message format.</returns>
        internal static string GetMaessage(this MidiErrorCode code, params object[] parameter)
        {
            try
            {
                MESSAGES.CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                // An unknown code gives an empty string instead of an error.
                return !MESSAGES.ContainsKey(code) ? string.Empty :
                    string.Format(MESSAGES[code], parameter);
            }
            catch (System.Exception)
            {
                // Any failure, including a format string that does not match its parameters, is
                // reported as this ArgumentException.
                throw new ArgumentException("Message parameter error.");
            }
        }

        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            // Only this exact key, including the trailing dot, returns the localized error tables;
            // any other key gets an empty English settings document.
            if (value == "Quaneno.Md2FileConverter.Collection.MidiErrorCode.")
            {
                return new Dictionary<string, string>
                {
                    {"en-US", Properties.Resources.Quaneno_Md2FileConverter_ErrorCode_Message_en_US},
                    {"zh-CN", Properties.Resources.Quaneno_Md2FileConverter_ErrorCode_Message_zh_CN},
                    {"zh-TW", Properties.Resources.Quaneno_Md2FileConverter_ErrorCode_Message_zh_TW}
                };
            }

            return new Dictionary<string, string> { { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" } };
        }

        /// <summary>
        /// Change the text's head char to upper.
        /// </summary>
        /// <param name="text">Specifies the text.</param>
        /// <returns>The text modified.</returns>
        internal static string StringHeadToUpper(this string text)
        {
            // An empty string is returned as empty; only the first character changes case.
            return text.Length > 0 ?
                text.Substring(0, 1).ToUpper() + (text.Length > 1 ? text.Substring(1) : string.Empty) :
                string.Empty;
        }

        /// <summary>
        /// Determines whether the type is an error.
        /// </summary>
        /// <param name="type">Specifies the type.</param>
        /// <returns><c>true</c> if the type is an error, <c>false</c> otherwise.</returns>
        internal static bool IsError(this MidiErrorCode type)
        {
            // The check is on the enum member name: E followed by digits, in either case.
            return Regex.IsMatch(System.Convert.ToString(type), @"^E\d+$", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        }
    }
}
