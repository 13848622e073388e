/*
 * Turns ErrorCode values into formatted, localized messages, and supplies the resource XML that
 * message collections load. GetMessage builds a fresh MessageCollection, which reads the current
 * thread culture, and then formats the stored template with the caller's parameters.
 * GetResourcesString maps a key made of a type name and a trailing dot to resource strings keyed
 * by culture name.
 */
using System.Collections.Generic;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Properties;

namespace Quaneno.QTone.Core.Factory {

    /// <summary>提供錯誤碼訊息拓荒功能。</summary>
    public static class MessageFactory {

        /// <summary>
        /// Each access constructs a new collection, so GetMessage builds two per call and picks up
        /// any change to the thread's culture.
        /// </summary>
        private static MessageCollection Messages { get { return new MessageCollection(); } }

        /// <summary>拓荒錯誤碼訊息。</summary>
        /// <param name="code">參考<see cref="ErrorCode" />的值。</param>
        /// <param name="parameter">對應訊息格式化輸出的參數。</param>
        public static string GetMessage(this ErrorCode code, params object[] parameter) {
            // Every defined ErrorCode gets an entry when the collection is built, so the empty
            // result only comes back for a value outside the enum; string.Format throws
            // FormatException when the template uses more placeholders than the parameters
            // supplied.
            return Messages.ContainsKey(code) ? string.Format(Messages[code], parameter) : string.Empty;
        }

        private static string GetReplaceMaessage(this string message, IList<string> parameterName, IList<object> parameter) {
            if (parameterName == null) return message;
            string r = message;
            for (var i = 0; i < parameterName.Count; i++) {
                var n = parameterName[i];
                if (!string.IsNullOrEmpty(n))
                    r = parameter.Count > i && parameter[i] is string ?
                        r.Replace(n, (string) parameter[i]) : r.Replace(n, string.Empty);
            }
            return r;
        }

        public static Dictionary<string, string> GetResourcesString(this string value) {
            switch (value) {
                // Keys take the form MessageCollection builds: a type's full name followed by a
                // dot. Each case maps the culture names en-US, zh-CN and zh-TW to a resource
                // string.
                case "Quaneno.QTone.Core.Collection.ErrorCode.": return new Dictionary<string, string> {
                    { "en-US", Properties.Resources.Quaneno_QTone_Core_Collection_ErrorCode_Message_en_US },
                    { "zh-CN", Properties.Resources.Quaneno_QTone_Core_Collection_ErrorCode_Message_zh_CN },
                    { "zh-TW", Properties.Resources.Quaneno_QTone_Core_Collection_ErrorCode_Message_zh_TW } };
                case "Quaneno.QTone.Core.ItemType.": return new Dictionary<string, string> {
                    { "en-US", Properties.Resources.Quaneno_QTone_Core_ItemTyp_Message_en_US },
                    { "zh-CN", Properties.Resources.Quaneno_QTone_Core_ItemTyp_Message_zh_CN },
                    { "zh-TW", Properties.Resources.Quaneno_QTone_Core_ItemTyp_Message_zh_TW } };
                case "Quaneno.Bin.Core.Options.StepTableType.": return new Dictionary<string, string> {
                    { "en-US", Properties.Resources.Quaneno_Bin_Core_Options_StepTableType_Message_en_US },
                    { "zh-CN", Properties.Resources.Quaneno_Bin_Core_Options_StepTableType_Message_zh_CN },
                    { "zh-TW", Properties.Resources.Quaneno_Bin_Core_Options_StepTableType_Message_zh_TW } };
                // Any other key gets only an en-US entry holding an empty LangSettings XML
                // document.
                default: return new Dictionary<string, string> {
                    { "en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings />" } };
            }
        }
    }
}
