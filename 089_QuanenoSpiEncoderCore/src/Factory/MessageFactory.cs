/*
 * Provides string helpers for the encoder: error-code message lookup and formatting, a map from an
 * enum-type key to its per-culture resource text, first-letter upper-casing, and a test for error
 * codes. All the helpers are static extension methods and keep no state between calls.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Properties;

namespace Quaneno.SpiEncoder.Core.Factory
{
    public static class MessageFactory
    {
        /// <summary>
        /// Option Message
        /// </summary>
        private static MessageCollection _messages => new MessageCollection();

        /// <summary>
        /// Formats the code's message template with the given parameters, and returns an empty
        /// string for a code that has no entry. For example, the template "{0} not found" with
        /// "a.wav" gives "a.wav not found". A template that refers to more arguments than were
        /// passed makes string.Format throw.
        /// </summary>
        public static string GetMaessage(this ErrorCode code, params object[] parameter)
        {
            _messages.CultureInfo = Thread.CurrentThread.CurrentCulture;

            return _messages.ContainsKey(code) ? string.Format(_messages[code], parameter) : string.Empty;
        }

        /// <summary>
        /// The key must match one of the listed type names exactly, including the trailing dot.
        /// Each match returns en-US, zh-CN and zh-TW resource text. Any other key returns only
        /// en-US, with an empty LangSettings XML document.
        /// </summary>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            switch (value)
            {
                case "Quaneno.SpiEncoder.Core.ChipSeries.":
                    return new Dictionary<string, string>
                    {
                        {"en-US", Properties.Resources.Quaneno_SpiEncoder_Core_ChipSeries_Message_en_US},
                        {"zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_ChipSeries_Message_zh_CN},
                        {"zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_ChipSeries_Message_zh_TW}
                    };
                case "Quaneno.SpiEncoder.Core.SPIFlashSize.":
                    return new Dictionary<string, string>
                    {
                        {"en-US", Properties.Resources.Quaneno_SpiEncoder_Core_SPIFlashSize_Message_en_US},
                        {"zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_SPIFlashSize_Message_zh_CN},
                        {"zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_SPIFlashSize_Message_zh_TW}
                    };
                case "Quaneno.SpiEncoder.Core.ItemType.":
                    return new Dictionary<string, string>
                    {
                        {"en-US", Properties.Resources.Quaneno_SpiEncoder_Core_ItemType_Message_en_US},
                        {"zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_ItemType_Message_zh_CN},
                        {"zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_ItemType_Message_zh_TW}
                    };
                case "Quaneno.SpiEncoder.Core.Collection.ErrorCode.":
                    return new Dictionary<string, string>
                    {
                        {"en-US", Properties.Resources.Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_en_US},
                        {"zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_zh_CN},
                        {"zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_Collection_ErrorCode_Message_zh_TW}
                    };

                case "Quaneno.SpiEncoder.Core.ExportTypes.":
                    return new Dictionary<string, string>
                    {
                        {"en-US", Properties.Resources.Quaneno_SpiEncoder_Core_ExportTypes_Message_en_US},
                        {"zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_ExportTypes_Message_zh_CN},
                        {"zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_ExportTypes_Message_zh_TW}
                    };

                default:
                    return new Dictionary<string, string>
                    {
                        {"en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />"}
                    };
            }
        }

        /// <summary>
        /// 將文字的開頭轉為大寫字母
        /// </summary>
        /// <param name="text">欲轉換的字串文字。</param>
        /// <returns>開頭轉變為大寫的文字。</returns>
        public static string StringHeadToUpper(this string text)
        {
            // Upper-cases the first character using the current culture. For example, "abc" gives
            // "Abc", "a" gives "A" and "" gives "". A null text throws.
            return text.Length > 0 ? text.Substring(0, 1).ToUpper() + (text.Length > 1 ? text.Substring(1) : string.Empty) : string.Empty;
        }

        internal static bool IsError(this ErrorCode type)
        {
            // True when the enum's name starts with 'E', so E000B gives true. A value with no
            // defined name converts to digits and gives false.
            return new Regex(@"^[E]{1}").IsMatch(Convert.ToString(type));
        }
    }
}
