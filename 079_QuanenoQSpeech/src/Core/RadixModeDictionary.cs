/*
 * Represents the selected radix and a dictionary holding one option per RadixType member. Each
 * option's text is looked up in a MessageCollection by the member's name, falling back to the enum
 * description. The collection is loaded for the current thread culture at construction.
 * LanguageChange reloads it on a culture change and rewrites each option's text.
 */
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.Globalization;
using Quaneno.QSpeech.Factory;
using System.Threading;

namespace Quaneno.QSpeech.Core {
    public class RadixModeDictionary : BaseOption<RadixType> {
        private readonly MessageCollection COLLECTION;
        /// <summary>
        /// The resource key prefix is the enum's full type name followed by a dot.
        /// </summary>
        private readonly string RADIXTYPE_TYPE_COLLECTION_KEY_NAME = string.Concat(typeof(RadixType).FullName, ".");
        public Dictionary<RadixType, BaseOption<RadixType>> List { get; }
        internal RadixModeDictionary(RadixType value) : base(value, true, string.Empty) {
            this.COLLECTION = new MessageCollection(GuiFactory.GetResourcesString(this.RADIXTYPE_TYPE_COLLECTION_KEY_NAME));
            this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            RadixType[] radixTypes = (RadixType[]) System.Enum.GetValues(typeof (RadixType));
            this.List = new Dictionary<RadixType, BaseOption<RadixType>>();
            foreach (RadixType radixType in radixTypes) {
                // The lookup key is the member name, such as "Dec"; when the collection lacks it,
                // GetDescription supplies the text.
                this.List[radixType] = new BaseOption<RadixType>
                    (radixType, true,
                        this.COLLECTION.Items.ContainsKey(string.Format("{0}", radixType)) ? this.COLLECTION.Items[string.Format("{0}", radixType)] : radixType.GetDescription());
            }
        }
        internal void LanguageChange() {
            // The collection is reloaded only when no culture is set or the LCID differs, so
            // repeated calls under the same culture reuse the loaded items.
            if (this.COLLECTION.CultureInfo == null || this.COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID) {
                this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            foreach (RadixType radixType in System.Enum.GetValues(typeof (RadixType))) {
                // Existing option objects are updated in place rather than replaced, so references
                // held elsewhere see the new Text.
                if (this.List.ContainsKey(radixType)) {
                    this.List[radixType].Text = this.COLLECTION.Items.ContainsKey(string.Format("{0}",radixType))
                            ? this.COLLECTION.Items[string.Format("{0}", radixType)]
                            : radixType.GetDescription();
                }
            }
        }
    }
}
