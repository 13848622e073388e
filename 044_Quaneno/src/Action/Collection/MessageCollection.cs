/*
 * Maps every ActionEncodingResultCode to message text in a chosen culture. The text is read from a
 * wrapped Globalization.MessageCollection, with the code's Description as the fallback. The
 * constructor assigns CultureInfo from the thread's current culture, which runs the refill check
 * once at creation.
 */
using Quaneno.Action.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Quaneno.Action.Collection
{
    internal class MessageCollection : Dictionary<ActionEncodingResultCode, string>
    {
        private readonly Quaneno.Globalization.MessageCollection COLLECTION;

        internal Dictionary<string, string> Items => COLLECTION.Items;

        internal CultureInfo CultureInfo
        {
            get => COLLECTION.CultureInfo;
            set
            {
                // Refills only when the LCID changes, the inner culture is unset, or the inner
                // item count differs from this map's count. The inner collection switches culture
                // first, and then each code takes the text stored under its name.
                if (COLLECTION.Items.Count != Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID)
                {
                    Clear();
                    COLLECTION.ChangeCulture(new System.Globalization.CultureInfo(value.LCID));
                    foreach (ActionEncodingResultCode code in Enum.GetValues(typeof(ActionEncodingResultCode)))
                    {
                        Add(code, COLLECTION.Items.ContainsKey(code.ToString()) ? COLLECTION.Items[code.ToString()] : EnumEx.GetDescription(code));
                    }
                }
            }
        }

        private readonly string ERROR_CODE_COLLECTION_KEY_NAME = typeof(ActionEncodingResultCode).FullName + ".";

        public MessageCollection()
        {
            // COLLECTION has to exist before the CultureInfo assignment below, because the setter
            // reads it.
            COLLECTION = new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(ERROR_CODE_COLLECTION_KEY_NAME));
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }

        internal string GetString(string key)
        {
            return COLLECTION.GetString(key);
        }
    }
}
