/*
 * Maps every WarningCode to a localized warning text. Assigning CultureInfo clears and refills the
 * dictionary when its size differs from the loaded items, when no culture has been loaded, or when
 * the requested LCID differs. Each code uses the text found under its name and otherwise falls
 * back to the enum's description. The constructor supplies English, Simplified Chinese and
 * Traditional Chinese resources keyed by culture name, then loads the current thread culture.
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
    internal class WarningMessageCollection : Dictionary<WarningCode, string>
    {
        private readonly MessageCollection COLLECTION;

        internal CultureInfo CultureInfo
        {
            get { return COLLECTION.CultureInfo; }
            set
            {
                // Reloading only on a mismatch keeps repeated assignments of the same culture from
                // rebuilding the dictionary.
                if (COLLECTION.Items.Count != this.Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID)
                {
                    this.Clear();
                    COLLECTION.ChangeCulture(new CultureInfo(value.LCID));
                    foreach (WarningCode code in Enum.GetValues(typeof(WarningCode)))
                        this.Add(code, COLLECTION.Items.ContainsKey(code.ToString()) ? COLLECTION.Items[code.ToString()] : code.GetDescription());
                }
            }
        }

        public WarningMessageCollection()
        {
            COLLECTION = new MessageCollection(new Dictionary<string, string>
                            {
                                {"en-US", Properties.Resource.Quaneno_QMelody_Encode_WarningCode_Message_en_US},
                                {"zh-CN", Properties.Resource.Quaneno_QMelody_Encode_WarningCode_Message_zh_CN},
                                {"zh-TW", Properties.Resource.Quaneno_QMelody_Encode_WarningCode_Message_zh_TW},
                            });
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }
    }
}
