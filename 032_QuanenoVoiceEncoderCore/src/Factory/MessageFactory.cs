/*
 * Supplies localized text. GetMaessage formats the message for an ErrorCode from one shared
 * MessageCollection, which switches itself to the current thread culture on each call.
 * GetResourcesString maps a resource key, which is a type's full name plus a trailing dot, to
 * per-culture XML resource strings that the message collections load.
 */
namespace Quaneno.VoiceEncoder.Core.Factory {
    using System;
    using System.Collections.Generic;
    using Quaneno.VoiceEncoder.Core.Properties;
    using Quaneno.VoiceEncoder.Core.Collection;

    public static class MessageFactory {
        /// <summary>
        /// One instance shared by every caller; its CultureInfo setter rebuilds the contents in
        /// place.
        /// </summary>
        static readonly MessageCollection _messages = new MessageCollection();

        public static string GetMaessage(this ErrorCode code, params object[] parameter) {
            // Assigned on every call so the text follows the current thread culture; the setter
            // rebuilds only when the culture or the item count differs.
            _messages.CultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Codes absent from the collection give an empty string. string.Format throws
            // FormatException when the text refers to more placeholders than the parameters
            // supplied, for example text with {0} and {1} and only one parameter.
            return _messages.ContainsKey(code) ? string.Format(_messages[code], parameter) : string.Empty;
        }

        public static Dictionary<string, string> GetResourcesString(this string value) {
            // Each known key returns en-US, zh-CN and zh-TW resource strings; the key must match
            // exactly, including the trailing dot.
            switch (value) {
                case "Quaneno.VoiceEncoder.Core.BuildStatusTypes.": 
                    return new Dictionary<string, string> {
                        { "en-US", Resource.Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_en_US },
                        { "zh-CN", Resource.Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_zh_CN },
                        { "zh-TW", Resource.Quaneno_VoiceEncoder_Core_BuildStatusTypes_Message_zh_TW }
                    };
                case "Quaneno.VoiceEncoder.Core.ChipSeries.":
                    return new Dictionary<string, string> {
                        { "en-US", Resource.Quaneno_VoiceEncoder_Core_ChipSeries_Message_en_US },
                        { "zh-CN", Resource.Quaneno_VoiceEncoder_Core_ChipSeries_Message_zh_CN },
                        { "zh-TW", Resource.Quaneno_VoiceEncoder_Core_ChipSeries_Message_zh_TW }
                    };
                case "Quaneno.VoiceEncoder.Core.Collection.ErrorCode.":
                    return new Dictionary<string, string> {
                        { "en-US", Resource.Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_en_US },
                        { "zh-CN", Resource.Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_zh_CN },
                        { "zh-TW", Resource.Quaneno_VoiceEncoder_Core_Collection_ErrorCode_Message_zh_TW }
                    };
                case "Quaneno.VoiceEncoder.Core.ExportTypes.":
                    return new Dictionary<string, string> {
                        { "en-US", Resource.Quaneno_VoiceEncoder_Core_ExportTypes_Message_en_US },
                        { "zh-CN", Resource.Quaneno_VoiceEncoder_Core_ExportTypes_Message_zh_CN },
                        { "zh-TW", Resource.Quaneno_VoiceEncoder_Core_ExportTypes_Message_zh_TW }
                    };
                case "Quaneno.VoiceEncoder.Core.ItemType.":
                    return new Dictionary<string, string> {
                        { "en-US", Resource.Quaneno_VoiceEncoder_Core_ItemType_Message_en_US },
                        { "zh-CN", Resource.Quaneno_VoiceEncoder_Core_ItemType_Message_zh_CN },
                        { "zh-TW", Resource.Quaneno_VoiceEncoder_Core_ItemType_Message_zh_TW }
                    };
                case "Quaneno.VoiceEncoder.Core.StatusType.":
                    return new Dictionary<string, string> {
                        { "en-US", Resource.Quaneno_VoiceEncoder_Core_StatusType_Message_en_US },
                        { "zh-CN", Resource.Quaneno_VoiceEncoder_Core_StatusType_Message_zh_CN },
                        { "zh-TW", Resource.Quaneno_VoiceEncoder_Core_StatusType_Message_zh_TW }
                    };
                // Unknown keys get a single en-US entry holding an empty LangSettings document
                // with no child elements.
                default:
                    return new Dictionary<string, string> {
                        { "en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings />" }
                    };
            }
        }

        /// <summary>
        /// Replaces each non-empty placeholder name at index i with parameter[i] when that is a
        /// string, and otherwise with an empty string; for example message "Open {f}" with names
        /// ["{f}"] and parameters ["a.wav"] gives "Open a.wav", and parameters [5] or [] give "Open
        /// ".
        /// </summary>
        static string GetReplaceMaessage(this string message, IList<string> parameterName, IList<object> parameter) {
            if (parameterName == null)
                return message;
            string result = message;
            for (int i = 0; i < parameterName.Count; i++) {
                string buf = parameterName[i];
                // Empty names are skipped because string.Replace throws ArgumentException on an
                // empty search string.
                if (string.IsNullOrEmpty(buf) == false) {
                    result = parameter.Count > i && parameter[i] is string ?
                        result.Replace(buf, (string)parameter[i]) :
                        result.Replace(buf, string.Empty);
                }
            }

            return result;
        }
    }
}
