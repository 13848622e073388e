/*
 * Translates message keys into text for the current thread's culture, using a shared
 * MessageCollection built over en-US, zh-CN and zh-TW resources; unknown keys come back unchanged.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Quaneno.Globalization;

namespace Quaneno.Audio.Factory
{
    static class TelrevanPropertyFactory 
    {
        static internal string GetText(string value)
        {
            // Switches the collection's culture on first use and whenever the calling thread's
            // LCID differs from the loaded one.
            if (collection.CultureInfo == null || collection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                collection.ChangeCulture(new CultureInfo(Thread.CurrentThread.CurrentCulture.Name));
            }
            if (collection.Items.ContainsKey(value))
            {
                return collection.Items[value];
            }
            return value;
        }
        
        static internal MessageCollection collection = new MessageCollection(new Dictionary<string, string>
        {
            {"en-US", Properties.Resources.Quaneno_Audio_Telrevan_Property_Message_en_US},
            {"zh-CN", Properties.Resources.Quaneno_Audio_Telrevan_Property_Message_zh_CN},
            {"zh-TW", Properties.Resources.Quaneno_Audio_Telrevan_Property_Message_zh_TW},
        });
    }
}
