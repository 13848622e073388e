/*
 * Builds localized linker messages. Get reloads the shared message collection whenever the current
 * thread's culture differs from the one last loaded, then looks up the text keyed by the error
 * id's name and fills its placeholders from the arguments.
 */
using System.Collections.Generic;
using System.Threading;

using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.resource;
using Quaneno.Globalization;

namespace Quaneno.Assembly.Linker.Factorys
{
    internal class MessageFactory
    {
        public static LinkerMessage Get(LinkErrorId id, params object[] objs)
        {

            // The collection is static, so a culture change on one thread reloads it for every
            // caller.
            if (collection.CultureInfo == null || collection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                collection.ChangeCulture(new System.Globalization.CultureInfo(Thread.CurrentThread.CurrentCulture.Name));
            }

            var msg = string.Format(collection.GetString(id.ToString()), objs);
            return new LinkerMessage(id, msg);
        }

        internal static MessageCollection collection = new MessageCollection(
            new Dictionary<string, string>
                {
                    {"en-US", MessageResource.Linker_Message_en_US}
                });
    }
}
