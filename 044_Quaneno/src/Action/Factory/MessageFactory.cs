/*
 * Builds localized result messages for ActionEncodingResultCode values from a shared static
 * MessageCollection. GetMaessage keeps the collection's culture in step with the current thread,
 * looks up the code's text and replaces placeholder tokens in it. GetResourcesString supplies
 * per-culture resource texts for a key.
 */
using Quaneno.Action.Collection;
using Quaneno.Action.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace Quaneno.Action.Factory
{
    internal static class MessageFactory
    {
        private static readonly MessageCollection MESSAGES = new MessageCollection();

        internal static string GetMaessage(this ActionEncodingResultCode code, string fileName = "", params Tuple<string, string>[] parameters)
        {
            // The culture is replaced only when the thread's LCID differs, and the change applies
            // to the shared collection for all later callers.
            if (MESSAGES.CultureInfo == null || !(MESSAGES.CultureInfo.LCID == Thread.CurrentThread.CurrentCulture.LCID)) MESSAGES.CultureInfo = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
            // Any FILE_NAME parameter takes the fileName argument as its value, and one is
            // appended if absent, so the FILE_NAME token is always filled.
            List<Tuple<string, string>> items = parameters.Select(parameter => parameter.Item1 == "FILE_NAME" ? Tuple.Create(parameter.Item1, fileName) : parameter).ToList();
            if (parameters.All(parameter => parameter.Item1 != "FILE_NAME")) items.Add(Tuple.Create("FILE_NAME", fileName));

            // Unknown codes give an empty string; a text "Cannot open FILE_NAME" with fileName
            // "a.bin" becomes "Cannot open a.bin".
            return MESSAGES.Items.ContainsKey(code.ToString()) ? MESSAGES.GetString(code.ToString()).GetReplaceMaessage(items) : string.Empty;
        }

        /// <summary>
        /// Replacements run in order as plain substring replaces, so a later key can match text
        /// inserted by an earlier one.
        /// </summary>
        private static string GetReplaceMaessage(this string message, List<Tuple<string, string>> parameters) =>
            parameters == null ? message : parameters.Aggregate(message, (string current, Tuple<string, string> parameter) => current.Replace(parameter.Item1, parameter.Item2));

        public static Dictionary<string, string> GetResourcesString(this string value)
        {
            switch (value)
            {
                case "Quaneno.Action.Collection.ActionEncodingResultCode.":
                    return new Dictionary<string, string>
                    {
                        { "en-US", Properties.Resources.Quaneno_Action_Collection_ActionEncodingResultCode_Message_en_US},
                        { "zh-CN", Properties.Resources.Quaneno_Action_Collection_ActionEncodingResultCode_Message_zh_CN},
                        { "zh-TW", Properties.Resources.Quaneno_Action_Collection_ActionEncodingResultCode_Message_zh_TW}
                    };
                // Any other key gets only an en-US entry holding an empty LangSettings XML
                // document.
                default:
                return new Dictionary<string, string>
                {
                    { "en-US", @"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings />"}
                };
            }
        }
    }
}
