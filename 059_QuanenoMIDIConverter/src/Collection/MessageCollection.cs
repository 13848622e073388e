/*
 * Holds the localized text for each MidiErrorCode and keeps it in step with a chosen culture. The
 * constructor loads a resource-backed message collection whose keys start with the error code
 * type's full name. It then sets CultureInfo from the current thread, which fills the dictionary
 * through the setter. Later culture changes rebuild every entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Util;

namespace Quaneno.MIDIConverter.Collection
{
    class MessageCollection : Dictionary<MidiErrorCode, string>
    {
        /// <summary>
        /// 内部で保持するメッセージコレクションの解決しに使う言語
        /// </summary>
        internal System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return COLLECTION.CultureInfo;
            }

            set
            {
                // A rebuild happens if the entry count differs from the underlying items, if no
                // culture has been set yet, or if the LCID changes. The null check comes first so
                // that LCID is never read from a missing culture.
                if (this.COLLECTION.Items.Count != this.Count || this.COLLECTION.CultureInfo == null ||
                    this.COLLECTION.CultureInfo.LCID != value.LCID)
                {
                    // Clearing before refilling is required, because Add throws on a key that
                    // already exists.
                    this.Clear();
                    this.COLLECTION.ChangeCulture(new System.Globalization.CultureInfo(value.LCID));
                    // Each enum member is looked up by its name. If the member has no localized
                    // text, its enum description is used instead, so every code always gets an
                    // entry.
                    foreach (var item in Enum.GetValues(typeof(MidiErrorCode)))
                    { this.Add((MidiErrorCode)item, COLLECTION.Items.ContainsKey(item.ToString()) ? COLLECTION.Items[item.ToString()] : EnumEx.GetDescription((Enum)item)); }
                }
            }
        }

        private readonly Quaneno.Globalization.MessageCollection COLLECTION;
        /// <summary>
        /// This is the full type name plus a dot, for example
        /// "Quaneno.MIDIConverter.Collection.MidiErrorCode.". Field initializers run before the
        /// constructor body, so the prefix is already set when the constructor uses it.
        /// </summary>
        private readonly string ERROR_CODE_COLLECTION_KEY_NAME = typeof(MidiErrorCode).FullName + ".";

        public MessageCollection()
        {
            this.COLLECTION = new Globalization.MessageCollection(MessageServices.GetResourcesString(ERROR_CODE_COLLECTION_KEY_NAME));
            // Assigning the property runs the setter, and that is what first fills this
            // dictionary.
            this.CultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
        }
    }
}
