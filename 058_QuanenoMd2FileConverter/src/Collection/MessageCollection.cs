/*
 * Builds a dictionary from each MidiErrorCode value to a message string in one culture. The
 * constructor loads a resource-backed message set found by the enum's full type name plus a dot.
 * It then sets CultureInfo to the current thread's culture, and that setter fills the dictionary.
 * Setting CultureInfo again rebuilds every entry in the new culture.
 */
using Quaneno.Md2FileConverter.Utils;
using Quaneno.Util;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Quaneno.Md2FileConverter.Collection
{
    class MessageCollection : Dictionary<MidiErrorCode, string>
    {
        readonly Quaneno.Globalization.MessageCollection COLLECTION;
        readonly string ERROR_CODE_COLLECTION_KEY_NAME = typeof(MidiErrorCode).FullName + ".";

        internal CultureInfo CultureInfo
        {
            get { return COLLECTION.CultureInfo; }
            set
            {
                // Rebuilds only when the counts differ or the LCID changed. A message set with no
                // culture yet compares as a change, so the first assignment always fills the
                // dictionary.
                if((COLLECTION.Items.Count != this.Count) || (COLLECTION.CultureInfo?.LCID != value.LCID))
                {
                    base.Clear();
                    COLLECTION.ChangeCulture(new CultureInfo(value.LCID));

                    foreach(MidiErrorCode item in System.Enum.GetValues(typeof(MidiErrorCode)))
                    {
                        // A code with no entry in the message set falls back to the text from its
                        // GetDescription extension, so every enum value gets a message.
                        this.Add(item, COLLECTION.Items.ContainsKey(item.ToString()) ? COLLECTION.Items[item.ToString()] : item.GetDescription());
                    }
                }
            }
        }
        public MessageCollection() : base()
        {
            COLLECTION = new Globalization.MessageCollection(MessageServices.GetResourcesString(ERROR_CODE_COLLECTION_KEY_NAME));
            this.CultureInfo = Thread.CurrentThread.CurrentCulture;
        }
    }
}
