/*
 * Loads the writer's message resources for en-US, zh-CN or zh-TW into one shared
 * MessageCollection, switches its culture and the calling thread's culture together, and returns
 * message text by key, creating an en-US collection on first lookup if none was set.
 */
using Quaneno.Globalization;
using Quaneno.QWriter.Core.Properties;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Quaneno.QWriter.Core
{
    public static class LanguageMessage
    {
        public const string EnUs = "en-US";

        public const string ZhTw = "zh-TW";

        public const string ZhCn = "zh-CN";

        /// <summary>
        /// Created by the first ChangeCulture call and reused by every later call.
        /// </summary>
        private static MessageCollection _msgCollection;

        public static void ChangeCulture(string cultureString)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { EnUs , Properties.Resources.WriterMessage_en_US },
                { ZhCn , Properties.Resources.WriterMessage_zh_CN },
                { ZhTw , Properties.Resources.WriterMessage_zh_TW },
            };

            if (_msgCollection == null)
            {
                _msgCollection = new MessageCollection(dict);
            }

            // An unsupported culture string leaves the collection's culture as it was, yet the
            // thread cultures below are still reset to it.
            if (dict.ContainsKey(cultureString))
            {
                _msgCollection.ChangeCulture(new System.Globalization.CultureInfo(cultureString)); ;
            }
            // Only the calling thread's cultures change.
            Thread.CurrentThread.CurrentUICulture = _msgCollection.CultureInfo;
            Thread.CurrentThread.CurrentCulture = _msgCollection.CultureInfo;

        }

        public static string GetMessageString(string key)
        {
            if (_msgCollection == null)
            {
                ChangeCulture(EnUs); 
            }
            string result = string.Empty;
            try
            {
                if (_msgCollection != null)
                {
                    result = ResourceHelp.ResourceHelper().Replace(_msgCollection.GetString(key));
                }
            }
            catch
            {
                return string.Empty;
            }

            return result;

        }

        public static string GetLanguageSourceString(string language)
        {
            switch (language)
            {
                case LanguageMessage.ZhTw:
                    return "Languages/zh-TW.xaml";

                case LanguageMessage.ZhCn:
                    return "Languages/zh-CN.xaml";

                // Any other value, null included, falls back to the en-US dictionary path.
                default:
                    return "Languages/en-US.xaml";
            }
        }
    }
}
