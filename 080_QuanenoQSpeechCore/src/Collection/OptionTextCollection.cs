/*
 * Turns option values into display text for a chip series. OptionTextCollection.GetText uses the
 * series' registered text provider when there is one; otherwise it reads a resource-backed
 * MessageCollection keyed by the value's type name. Each provider, a CollectionText_NY3XB
 * subclass, first tries hard-coded TextTree entries for five option types and otherwise falls back
 * to its own per-type resource collection. Before a MessageCollection is read, it is switched to
 * the current thread's culture. When no text is found, an enum yields its description; a non-enum
 * yields its ToString on most paths, but an empty string inside TextTree.
 */
using System.Collections.Generic;

using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Globalization;
using Quaneno.Util;
namespace Quaneno.QSpeech.Core.Collection
{
    class OptionTextCollection : Dictionary<PinOutputType, string>
    {
        /// <summary>
        /// Maps a series to its text provider; series that are not keys here, such as NY3DB, NY3DC,
        /// NY3PJ and NY3BD_VIRTUAL_BODY, take the resource fallback in GetText.
        /// </summary>
        private readonly Dictionary<ChipSeries, CollectionText_NY3XB> collection = new Dictionary<ChipSeries, CollectionText_NY3XB>();
        /// <summary>
        /// Cache of resource message collections keyed by a type's full name plus a trailing dot,
        /// created on the first request for that type and reused afterwards.
        /// </summary>
        private readonly Dictionary<string, Quaneno.Globalization.MessageCollection> COLLECTION = new Dictionary<string, Quaneno.Globalization.MessageCollection>();
        private readonly object _lock = new object();
        public OptionTextCollection()
        {
            // A chained assignment evaluates the right side once, so all six NY3A keys share one
            // CollectionText_NY3AB instance and therefore share its caches.
            this.collection[ChipSeries.NY3AB] = this.collection[ChipSeries.NY3AC] = this.collection[ChipSeries.NY3AD] =
                this.collection[ChipSeries.NY3AD1] = this.collection[ChipSeries.NY3AE] = this.collection[ChipSeries.NY3AE1] = new CollectionText_NY3AB();
            this.collection[ChipSeries.NY3BB] = this.collection[ChipSeries.NY3BC] = this.collection[ChipSeries.NY3BD] = new CollectionText_NY3BB();
            this.collection[ChipSeries.NY3CB] = this.collection[ChipSeries.NY3CC] = new CollectionText_NY3CB();
            this.collection[ChipSeries.NY3PE] = new CollectionText_NY3PE();
            this.collection[ChipSeries.NY3PC] = this.collection[ChipSeries.NY3PB] = new CollectionText_NY3DB();
            this.collection[ChipSeries.NY3PD] = new CollectionText_NY3PD();
            this.collection[ChipSeries.NY3LA] = new CollectionText_NY3LA();
            this.collection[ChipSeries.NY4AB] = new CollectionText_NY4BB();
            this.collection[ChipSeries.NY4BB] = new CollectionText_NY4BB();
            this.collection[ChipSeries.IxbeZo] = new CollectionText_IxbeZo();
        }

        /// <summary>
        /// For example, with a series that has a provider, the provider's answer is returned;
        /// without one, a value whose ToString is a key in its type's collection returns the stored
        /// text, and otherwise the last line decides.
        /// </summary>
        public string GetText<T>(ChipSeries series, T value)
        {
            string typeCollectionName = typeof(T).FullName + ".";


            // Creating the entry under the lock keeps two threads asking for the same type at once
            // from both calling Add, which would throw on the duplicate key.
            lock (_lock)
            {
                if (!this.COLLECTION.ContainsKey(typeCollectionName))
                {
                    this.COLLECTION.Add(typeCollectionName, new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(typeCollectionName)));
                }
            }
            lock (_lock)
            {
                // Comparing LCIDs means the collection changes culture only when the thread's
                // culture differs from the one last applied.
                if (this.COLLECTION[typeCollectionName].CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                {
                    this.COLLECTION[typeCollectionName].ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                }
            }
            // The COLLECTION entry is prepared above even when a provider answers here; the
            // provider keeps separate caches and does not read it.
            if (this.collection.ContainsKey(series))
                return this.collection[series].GetText<T>(value);
            else
            {
                lock (_lock)
                {
                    if (this.COLLECTION[typeCollectionName].Items.ContainsKey(value.ToString())) return this.COLLECTION[typeCollectionName].Items[value.ToString()];
                }
            }
            // Enum values without stored text fall back to their GetDescription text, and any
            // other value to its plain ToString.
            return value.GetType().IsEnum ? (value as System.Enum).GetDescription() : value.ToString();
        }
    }
    /// <summary>
    /// Text for one option type T: fixed entries are stored in the dictionary itself, a resource
    /// collection named after T is loaded at construction, and subclasses may set LOCAL_COLLECTION
    /// to take precedence over both.
    /// </summary>
    class TextTree<T> : Dictionary<T, string>, ITextTree
    {
        private readonly Quaneno.Globalization.MessageCollection COLLECTION;
        private readonly string T_TYPE_COLLECTION_KEY_NAME = typeof(T).FullName + ".";

        /// <summary>
        /// Subclasses can assign this, but only TextTree reads it; when it is null, that step of
        /// the lookup is skipped.
        /// </summary>
        protected Quaneno.Globalization.MessageCollection LOCAL_COLLECTION { private get; set; }

        internal TextTree()
        {
            COLLECTION = new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(T_TYPE_COLLECTION_KEY_NAME));
        }
        /// <summary>
        /// Lookup order is LOCAL_COLLECTION, then the dictionary, then the type's resource
        /// collection; for example, PinTriggerMode1.Edge with no local collection returns "Edge"
        /// from the dictionary, and the resources are never consulted.
        /// </summary>
        private string GetItemText(object value)
        {
            if (null != LOCAL_COLLECTION && LOCAL_COLLECTION.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
            {
                LOCAL_COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
            }
            if (null != LOCAL_COLLECTION && LOCAL_COLLECTION.Items.ContainsKey(value.ToString())) return LOCAL_COLLECTION.Items[value.ToString()];
            // The value must really be a T, because this cast unboxes the object to T, and a boxed
            // value of another type throws InvalidCastException.
            if (base.ContainsKey((T)value)) return this[(T)value];
            else
            {
                if (this.COLLECTION.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                {
                    this.COLLECTION.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                if (this.COLLECTION.Items.ContainsKey(value.ToString())) return this.COLLECTION.Items[value.ToString()];
            }

            // Unlike the other fallbacks, a non-enum with no text yields an empty string here
            // rather than its ToString.
            return value.GetType().IsEnum ? (value as System.Enum).GetDescription() : string.Empty;

        }
        public string GetText<V>(V value)
        {
            return this.GetItemText(value);
        }
    }
    /// <summary>
    /// Base class for series text providers: Collection maps an option type to its TextTree, and
    /// types without a tree go to a resource collection built lazily per type.
    /// </summary>
    abstract class CollectionText_NY3XB
    {
        protected System.Collections.Generic.Dictionary<System.Type, ITextTree> Collection = new System.Collections.Generic.Dictionary<System.Type, ITextTree>();
        class TextTree_VoltageType : TextTree<VoltageType>
        {
            public TextTree_VoltageType()
            {
                this[VoltageType.Default] = "1.5V(Default)";
            }
        }
        class TextTree_PinTriggerMode1 : TextTree<PinTriggerMode1>
        {
            public TextTree_PinTriggerMode1()
            {
                this[PinTriggerMode1.Edge] = "Edge";
                this[PinTriggerMode1.Level] = "Level";
            }
        }
        class TextTree_PinTriggerMode2 : TextTree<PinTriggerMode2>
        {
            public TextTree_PinTriggerMode2()
            {
                this[PinTriggerMode2.Hold] = "Hold";
                this[PinTriggerMode2.Unhold] = "Unhold";
            }
        }
        class TextTree_PinTriggerMode3 : TextTree<PinTriggerMode3>
        {
            public TextTree_PinTriggerMode3()
            {
                this[PinTriggerMode3.Irretrigger] = "Irretrigger";
                this[PinTriggerMode3.Retrigger] = "Retrigger";
            }
        }
        /// <summary>
        /// Only Factor6 and Factor1 have fixed text; other factors fall through to the resource
        /// collection and then to the enum description.
        /// </summary>
        class TextTree_VoiceEncodingFactor : TextTree<Quaneno.Core.VoiceEncodingFactor>
        {
            public TextTree_VoiceEncodingFactor()
            {
                this[Quaneno.Core.VoiceEncodingFactor.Factor6]="6  M";
                this[Quaneno.Core.VoiceEncodingFactor.Factor1] = "1  L";
            }
        }
        /// <summary>
        /// Per-provider cache, separate from the one in OptionTextCollection, used only for types
        /// that have no TextTree.
        /// </summary>
        private readonly Dictionary<string, Quaneno.Globalization.MessageCollection> COLLECTION = new Dictionary<string, Quaneno.Globalization.MessageCollection>();
        protected CollectionText_NY3XB()
        {
            this.Collection[typeof(VoltageType)] = new TextTree_VoltageType();
            this.Collection[typeof(PinTriggerMode1)] = new TextTree_PinTriggerMode1();
            this.Collection[typeof(PinTriggerMode2)] = new TextTree_PinTriggerMode2();
            this.Collection[typeof(PinTriggerMode3)] = new TextTree_PinTriggerMode3();
            this.Collection[typeof(Quaneno.Core.VoiceEncodingFactor)] = new TextTree_VoiceEncodingFactor();
        }
        public string GetText<T>(T value)
        {
            // The key is typeof(T), so the type argument, not the runtime type of value, picks the
            // tree, and that tree's cast then requires value to match it.
            if (this.Collection.ContainsKey(typeof(T))) return this.Collection[typeof(T)].GetText<T>(value);
            else
            {
                string typeCollectionName = typeof(T).FullName + ".";
                if (!this.COLLECTION.ContainsKey(typeCollectionName))
                {
                    this.COLLECTION.Add(typeCollectionName, new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(typeCollectionName)));
                }
                if (this.COLLECTION[typeCollectionName].CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                {
                    this.COLLECTION[typeCollectionName].ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                }
                if (this.COLLECTION[typeCollectionName].Items.ContainsKey(value.ToString())) return this.COLLECTION[typeCollectionName].Items[value.ToString()];
            }
            return value.GetType().IsEnum ? (value as System.Enum).GetDescription() : value.ToString();
        }
    }
    /// <summary>
    /// Adds nothing to the base, so the NY3A and NY3B groups behave the same and differ only in
    /// being separate instances with separate caches.
    /// </summary>
    class CollectionText_NY3AB : CollectionText_NY3XB
    {
        public CollectionText_NY3AB()
            : base()
        { }
    }
    class CollectionText_NY3BB : CollectionText_NY3XB
    {
        public CollectionText_NY3BB()
            : base()
        { }
    }
}
