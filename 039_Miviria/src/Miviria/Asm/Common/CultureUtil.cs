/*
 * Switches the current thread's culture to en-US unless it is already en-US, zh-TW or zh-CN; only
 * the calling thread changes.
 */
using System.Globalization;
using System.Threading;

namespace Miviria.Asm.Common
{
    public class CultureUtil
    {
        public static void SetDefaultCulture()
        {
            string cur = CultureInfo.CurrentCulture.Name;

            if (cur != "en-US" && cur != "zh-TW" && cur != "zh-CN")
             {
                 Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
             }
       
        }
    }
}
