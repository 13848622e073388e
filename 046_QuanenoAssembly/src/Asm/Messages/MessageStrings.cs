/*
 * Turns a message code into text. When the shared collection's LCID differs from the current
 * thread culture, the collection is switched to that culture. The template named by the code is
 * then formatted with the parameters. Only en-US text is registered.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Quaneno.Assembly.Asm.Resource;
using Quaneno.Globalization;

namespace Quaneno.Assembly.Asm.Messages
{
    internal static class MessageStrings
    {
        internal static MessageCollection collection = new MessageCollection( new Dictionary<string, string>
            {
                {"en-US", MsgXmls.Asm_Message_en_US},
            });

        public static string GetString(this MessageCode code, params object[] parameters)
        {
            if (collection.CultureInfo == null || (collection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID))
            {
                collection.ChangeCulture( new CultureInfo(Thread.CurrentThread.CurrentCulture.Name) );
            }
            return string.Format(collection.GetString(code.ToString()), parameters);
        }
    }
}
