/*
 * Formats localized message templates for MidiErrorCode values, supplies the per-culture resource
 * strings behind a message table, and reads a code's kind and number from its enum name.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.MIDIConverter.Utils
{
    internal static class MessageServices
    {
        /// <summary>
        /// Each read builds a new MessageCollection.
        /// </summary>
        private static MessageCollection _messages
        {
            get
            {
                return new MessageCollection();
            }
        }
        internal static string GetMaessage(this MidiErrorCode code, params object[] parameter)
        {
            try
            {
                _messages.CultureInfo = Thread.CurrentThread.CurrentCulture;
                // A code not in the collection yields an empty string; otherwise the template is
                // filled from parameter via string.Format.
                return _messages.ContainsKey(code) ? string.Format(_messages[code], parameter) : string.Empty;
            }
            catch (Exception)
            {
                // Any failure in the lookup or the formatting, such as too few parameters for the
                // placeholders, comes out as this ArgumentException.
                throw new ArgumentException("Message parameter error.");
            }
        }

        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            // Only this exact prefix, trailing dot included, gets the three culture resources; any
            // other value gets one en-US entry holding an empty LangSettings document.
            if (value == "Quaneno.MIDIConverter.Collection.MidiErrorCode.")
            {
                return new Dictionary<string, string>
                {
                    { "en-US" , Properties.Resources.Quaneno_MIDIConverter_ErrorCode_Message_en_US},
                    { "zh-CN" , Properties.Resources.Quaneno_MIDIConverter_ErrorCode_Message_zh_CN},
                    { "zh-TW" , Properties.Resources.Quaneno_MIDIConverter_ErrorCode_Message_zh_TW},
                };
            }
            else
            {
                return new Dictionary<string, string>
                {
                    { "en-US" , "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />"},
                };
            }
        }

        internal static string StringHeadToUpper(this string text)
        {
            if (text.Length <= 0) { return string.Empty; }
            // Uppercases only the first character, using the current culture, e.g. "tempo" becomes
            // "Tempo".
            return text.Substring(0, 1).ToUpper() + (text.Length > 1 ? text.Substring(1) : string.Empty);
        }

        internal static bool IsError(this MidiErrorCode type)
        {
            // Convert.ToString gives the enum name, which must be an E in either case followed
            // only by digits: "E12" is true, "W12" and "E12A" false.
            return Regex.IsMatch(Convert.ToString(type), @"^E\d+$", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        }

        internal static int GetNumber(this MidiErrorCode type)
        {
            var mcs = Regex.Match(Convert.ToString(type), @"^[EW](\d+).*$", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            // The digits after E or W get a 0x prefix, so "W10" hands "0x10" to the parse; no
            // match or a failed parse gives 0.
            if (mcs.Success && StringUtils.TryParseInteger("0x" + mcs.Groups[1].Value, out int i, 1024))
            {
                return i;
            }
            else
            {
                return 0;
            }
        }
    }
}
