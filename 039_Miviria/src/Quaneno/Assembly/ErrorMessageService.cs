/*
 * Supplies localized message text. Three embedded language resources, keyed by culture name, are
 * loaded into a MessageCollection, and an optional culture is selected at construction. Message
 * codes are then looked up by their enum name and their placeholders filled with string.Format.
 */
using Quaneno.Assembly.Service;
using Quaneno.Globalization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Quaneno.Assembly
{
    public class ErrorMessageService : IErrorMessageService
    {
        private MessageCollection messageCollection;

        public ErrorMessageService(string selectedCulture)
        {
            Dictionary<string, string> langDictionary = new Dictionary<string, string>()
            {
                { "en-US", Miviria.Asm.Common.Properties.Resources.Zennonix_Language_en_US },
                { "zh-CN", Miviria.Asm.Common.Properties.Resources.Zennonix_Language_zh_CN },
                { "zh-TW", Miviria.Asm.Common.Properties.Resources.Zennonix_Language_zh_TW },
            };
            messageCollection = new MessageCollection(langDictionary);

            // A culture name that CultureInfo rejects, or a failure inside ChangeCulture, is only
            // traced, so construction still succeeds with the collection as MessageCollection
            // created it.
            try
            {
                if (selectedCulture != null)
                {
                    CultureInfo ci = new CultureInfo(selectedCulture);
                    ChangeCulture(ci);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError($"change culture with error: {e.Message}");
            }
        }

        /// <summary>
        /// The enum member's name is the resource key, and objs fill the format's {0}, {1}
        /// placeholders in order.
        /// </summary>
        string IErrorMessageService.GetTextFromMessageCode(MessageCode code, params string[] objs)
        {
            string key = code.ToString();
            string format = messageCollection.GetString(key);
            return string.Format(format, objs);
        }

        public void ChangeCulture(CultureInfo cultureInfo)
        {
            messageCollection.ChangeCulture(cultureInfo);
        }
    }
}
