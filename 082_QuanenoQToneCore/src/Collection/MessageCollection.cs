/*
 * Holds the localized message text for every ErrorCode value. The constructor first loads the
 * per-culture resource XML through GetResourcesString. It then sets CultureInfo, whose setter
 * clears this dictionary and refills it with one entry per ErrorCode from the loaded culture.
 * Where that culture has no text for a code, the entry falls back to the enum description.
 */
using Quaneno.Globalization;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Properties;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Quaneno.QTone.Core.Collection {

    internal class MessageCollection : Dictionary<ErrorCode, string> {

        private readonly Quaneno.Globalization.MessageCollection COLLECTION;
        private readonly string ERROR_CODE_COLLECTION_KEY_NAME = string.Concat(typeof(ErrorCode).FullName, ".");

        internal System.Globalization.CultureInfo CultureInfo {
            get { return COLLECTION.CultureInfo; }
            set {
                // Rebuilds only when the two counts disagree, no culture is loaded yet, or the
                // LCID changes; setting the same culture again keeps the current entries.
                if (COLLECTION.Items.Count != this.Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID) {
                    Clear();
                    COLLECTION.ChangeCulture(new System.Globalization.CultureInfo(value.LCID));
                    foreach (ErrorCode code in Enum.GetValues(typeof(ErrorCode))) {
                        Add(code, COLLECTION.Items.ContainsKey(code.ToString()) ?
                            COLLECTION.Items[code.ToString()] : EnumEx.GetDescription(code));
                    }
                }
            }
        }

        public MessageCollection() {
            COLLECTION = new Quaneno.Globalization.MessageCollection(ERROR_CODE_COLLECTION_KEY_NAME.GetResourcesString());
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }

    }

}
