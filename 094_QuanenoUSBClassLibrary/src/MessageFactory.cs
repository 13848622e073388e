/*
 * Produces localized, formatted message text for MessageCode values from per-culture resource
 * strings, and switches the shared MessageCollection to the calling thread's culture before each
 * lookup when needed.
 */
using Quaneno.Globalization;
using Quaneno.USBClassLibrary.Properties;
using System;
using System.Globalization;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    class MessageFactory
    {
        public static string GetMessage(MessageCode code, params object[] args)
        {
            if (collection.CultureInfo == null || collection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                collection.ChangeCulture(new CultureInfo(Thread.CurrentThread.CurrentCulture.Name));
            }
            // The lookup key is the enum name of code, so a code named X reads resource entry X,
            // and args fill its placeholders through string.Format.
            return string.Format(collection.GetString($"{code}"), args);
        }
        internal static string Replace(string value)
        {
            ResourceModeHelper helper = new ResourceModeHelper();
            return helper.Replace(value);
        }

        /// <summary>
        /// Resource text for three culture names, held in one static collection that every caller
        /// shares.
        /// </summary>
        internal static MessageCollection collection = new MessageCollection(new System.Collections.Generic.Dictionary<string, string>()
        {
            {"en-US", Properties.Resources.Quaneno_USBClassLibrary_MessageCode_Message_en_US },
            {"zh-CN", Properties.Resources.Quaneno_USBClassLibrary_MessageCode_Message_zh_CN},
            {"zh-TW", Properties.Resources.Quaneno_USBClassLibrary_MessageCode_Message_zh_TW},
        });
    }
}
