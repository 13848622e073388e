/*
 * Serves localized message strings from three embedded resources keyed by culture name, and passes
 * text through a ResourceModeHelper for replacement.
 */
using Quaneno.Globalization;
using Quaneno.Web.Plugin.Properties;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.Web.Plugin
{
    class MessageFactory
    {
        internal static MessageCollection collection = new MessageCollection(new Dictionary<string, string>() {
            {"en-US", Properties.Resources.WebMessage_en_US},
            {"zh-CN",Properties.Resources.WebMessage_zh_CN},
            {"zh-TW",Properties.Resources.WebMessage_zh_TW}
});
        
        public static string GetMessage(string key, params object[] args)
        {
            // The shared collection switches to the thread culture only when its LCIDs differ. A
            // change of thread culture is then picked up on the next call.
            if (collection.CultureInfo == null || collection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                collection.ChangeCulture(new System.Globalization.CultureInfo(Thread.CurrentThread.CurrentCulture.Name));
            }
            // The looked-up string is used as a composite format, so {0}, {1} and so on take args
            // in order.
            return string.Format(collection.GetString(key), args);
        }


        internal static string Replace(string value)
        {
            ResourceModeHelper helper = new ResourceModeHelper();
            return helper.Replace(value);
        }
    }
}
