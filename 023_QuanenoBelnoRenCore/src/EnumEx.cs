/*
 * Turns enum values into localized message text. The lookup uses one static MessageCollection
 * built from three embedded resource strings keyed by culture name, and it switches culture
 * whenever the calling thread's culture differs from the one last loaded. A second helper expands
 * markers in a string through a GUI resource XML. The collection is shared by every caller, so a
 * change of culture made for one call holds for all later calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Quaneno.Globalization;
using Quaneno.BelnoRen.Core.Properties;
using Quaneno.Util;
using System.Xml;

namespace Quaneno.BelnoRen.Core
{
    internal static class EnumEx
    {

        private static readonly MessageCollection MESSAGES_COLLECTION = new MessageCollection(new Dictionary<string, string> {
            {"en-US",Properties.Resources.Quaneno_BelnoRen_Core_Message_en_US },
            {"zh-TW",Properties.Resources.Quaneno_BelnoRen_Core_Message_zh_TW },
            {"zh-CN",Properties.Resources.Quaneno_BelnoRen_Core_Message_zh_CN }
        });

        /// <summary>
        /// Forwards with isEmpty false, so an unknown value falls back to its enum name.
        /// </summary>
        internal static string GetLanguage(this Enum value, params object[] args)
        {
            return GetLanguage(value, false, args);
        }

        internal static string GetLanguage(this Enum value, bool isEmpty = false, params object[] args)
        {
            // The comparison is by LCID, so the collection reloads only when the thread culture
            // actually changes and not on every call.
            if (MESSAGES_COLLECTION.CultureInfo == null || MESSAGES_COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                MESSAGES_COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            // The lookup key is the enum member's name as Convert.ToString gives it. A missing key
            // returns either that name or an empty string, depending on isEmpty.
            if (!MESSAGES_COLLECTION.Items.ContainsKey(Convert.ToString(value)))
            {
                return isEmpty ? string.Empty : Convert.ToString(value);
            }
            var v = MESSAGES_COLLECTION.Items[Convert.ToString(value)];
            // The stored text is a composite format string, so any {n} placeholder must have a
            // matching argument in args, or string.Format throws FormatException.
            return string.Format(v, args);
        }

        /// <summary>
        /// Each call builds a new helper and parses the GuiResource XML again, so the cost is paid
        /// on every replacement.
        /// </summary>
        internal static string Replace(this string value)
        {
            var rmh = new ResourceModeHelper();
            string xml = Properties.Resources.ResourceManager.GetString("GuiResource");
            XmlDocument document = new XmlDocument();
            document.Load(new StringReader(xml));
            rmh.AddResource(document);
            return rmh.Replace(value);
        }

    }

}
