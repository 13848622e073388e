/*
 * Maps every MessageCode to a localized error text. Setting CultureInfo rebuilds the whole
 * dictionary when the entry count differs from the loaded items, when no culture is loaded yet, or
 * when the LCID changes. Each code takes the text stored under its name for that culture and falls
 * back to the enum's description when the name is missing. The constructor registers the English
 * and two Chinese resources by culture name, then applies the current thread culture.
 */
using Quaneno.Globalization;
using Quaneno.MIDIConverter.NY2.Properties;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Quaneno.MIDIConverter.NY2
{
    internal class ErrorMessageCollection : Dictionary<MessageCode, string>
    {
        private readonly MessageCollection COLLECTION;

        internal CultureInfo CultureInfo
        {
            get { return COLLECTION.CultureInfo; }
            set
            {
                // Skips the rebuild when the same LCID is already loaded and the counts match.
                if (COLLECTION.Items.Count != this.Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID)
                {
                    this.Clear();
                    COLLECTION.ChangeCulture(new CultureInfo(value.LCID));
                    foreach (MessageCode code in Enum.GetValues(typeof(MessageCode)))
                        this.Add(code, COLLECTION.Items.ContainsKey(code.ToString()) ? COLLECTION.Items[code.ToString()] : code.GetDescription());
                }
            }
        }

        public ErrorMessageCollection()
        {
            COLLECTION = new MessageCollection(new Dictionary<string, string>
                        {
                            {"en-US", Properties.Resource.Quaneno_QMelody_Encode_MessageCode_Message_en_US},
                            {"zh-CN", Properties.Resource.Quaneno_QMelody_Encode_MessageCode_Message_zh_CN},
                            {"zh-TW", Properties.Resource.Quaneno_QMelody_Encode_MessageCode_Message_zh_TW},
                        });
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }
    }
}
