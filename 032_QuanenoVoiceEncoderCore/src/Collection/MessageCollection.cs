/*
 * Holds the error message text for every ErrorCode value in the current culture. Setting
 * CultureInfo rebuilds the dictionary from the localized resource collection and uses
 * EnumEx.GetDescription for codes that have no resource entry. The constructor loads the resources
 * and then applies the thread culture through that setter.
 */
namespace Quaneno.VoiceEncoder.Core.Collection {
    using System;
    using System.Collections.Generic;
    using Quaneno.Globalization;
    using Quaneno.Util;
    using Quaneno.VoiceEncoder.Core.Factory;

    internal class MessageCollection : Dictionary<ErrorCode, string> {
        readonly string ERROR_CODE_COLLECTION_KEY_NAME = $"{typeof(ErrorCode).FullName}.";
        readonly Quaneno.Globalization.MessageCollection COLLECTION = null;
        internal System.Globalization.CultureInfo CultureInfo {
            get => COLLECTION.CultureInfo;
            set {
                // The rebuild is skipped only when the resource item count equals this
                // dictionary's count and the LCID is unchanged; if the counts differ, every
                // assignment rebuilds.
                if (COLLECTION.Items.Count != this.Count || COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != value.LCID) {
                    this.Clear();
                    COLLECTION.ChangeCulture(new System.Globalization.CultureInfo(value.LCID));
                    foreach (var item in Enum.GetValues(typeof(ErrorCode))) {
                        this.Add(
                            (ErrorCode)item,
                            COLLECTION.Items.ContainsKey(item.ToString()) ?
                                COLLECTION.Items[item.ToString()] : EnumEx.GetDescription((Enum)item)
                            );
                    }
                }
            }
        }

        public MessageCollection() {
            COLLECTION = new Quaneno.Globalization.MessageCollection(ERROR_CODE_COLLECTION_KEY_NAME.GetResourcesString());
            this.CultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
        }
    }
}
