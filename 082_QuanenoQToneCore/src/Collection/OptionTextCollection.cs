/*
 * Turns option values into display text for a chip series. GetText first makes sure a resource
 * message collection exists for the value's type and matches the thread culture. It then hands the
 * value to the series' CollectionText provider when one is registered, and that provider tries
 * item or type TextTree overrides before its own fallbacks. Otherwise it tries a resource message,
 * then the enum description, then ToString. Each TextTree checks an inline multi-language
 * collection, then its fixed dictionary text, then its type's resource messages. Message
 * collections are switched to the current thread culture whenever their LCID differs, so text
 * follows culture changes without rebuilding anything.
 */
using System;
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.Core;
using System.Threading;
using Quaneno.QTone.Core.Factory;
using System.Globalization;
using Quaneno.Globalization;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core.Collection
{
    internal class OptionTextCollection
    {
        /// <summary>
        /// Per-series providers, filled only in the constructor for the four NY2 series, so MP3Like
        /// falls to the resource and enum fallbacks in GetText.
        /// </summary>
        private readonly Dictionary<ChipSeries, CollectionText_NY2XA> collection = new Dictionary<ChipSeries, CollectionText_NY2XA>();
        /// <summary>
        /// Resource message collections keyed by the value type's full name with a trailing dot,
        /// the same key passed to MessageFactory.GetResourcesString; e.g. for T = PinType the key
        /// is PinType's full name followed by '.'.
        /// </summary>
        private readonly Dictionary<string, Quaneno.Globalization.MessageCollection> COLLECTION = new Dictionary<string, Quaneno.Globalization.MessageCollection>();
        /// <summary>
        /// Guards COLLECTION, which GetText adds to, switches culture on and reads; the per-series
        /// dictionary is read without it because only the constructor writes to it.
        /// </summary>
        private object _lock = new object();
        public OptionTextCollection()
        {
            collection[ChipSeries.NY2A] = new CollectionText_NY2AA();
            collection[ChipSeries.NY2B] = new CollectionText_NY2BA();
            collection[ChipSeries.NY2C] = new CollectionText_NY2CA();
            collection[ChipSeries.NY2D] = new CollectionText_NY2DA();
        }
        /// <summary>
        /// Builds the resource collection for T and syncs its culture even when a series provider
        /// answers, so the key is known to exist for the fallback lookups below.
        /// </summary>
        public string GetText<T>(ChipSeries series, T value)
        {
            string T_TYPE_COLLECTION_KEY_NAME = typeof(T).FullName + ".";
            // Check and add happen under one lock so two threads cannot both add the same key,
            // which Dictionary.Add would reject with an exception.
            lock (_lock)
            {
                if (!COLLECTION.ContainsKey(T_TYPE_COLLECTION_KEY_NAME))
                {
                    COLLECTION.Add(T_TYPE_COLLECTION_KEY_NAME, new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(T_TYPE_COLLECTION_KEY_NAME)));
                }
            }

            lock (_lock)
            {
                // E.g. a collection loaded while the thread culture was en-US is switched to zh-TW
                // when a zh-TW thread asks, before any item is read.
                if (COLLECTION[T_TYPE_COLLECTION_KEY_NAME].CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                {
                    COLLECTION[T_TYPE_COLLECTION_KEY_NAME].ChangeCulture(Thread.CurrentThread.CurrentCulture);
                }
            }

            // For a registered series the provider's answer is final, including its own fallbacks,
            // so the lookups below serve only unregistered series.
            if (collection.ContainsKey(series))
                return collection[series].GetText<T>(value);

            lock (_lock)
            {
                // Items are keyed by value.ToString(), which for an enum is the member name, e.g.
                // PinType.O5 looks up "O5"; value must not be null or the call throws
                // NullReferenceException.
                if (COLLECTION[T_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString()))
                    return COLLECTION[T_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()];
            }

            // Enum values with no resource entry use the GetDescription extension; other types end
            // with their own ToString.
            if (value.GetType().IsEnum)
                return (value as Enum).GetDescription();

            return value.ToString();
        }
        /// <summary>
        /// Same path as the overload above, except that itemType goes to the series provider so an
        /// item-specific override can take precedence over the per-type text; for unregistered
        /// series itemType has no effect.
        /// </summary>
        public string GetText<T>(ChipSeries series, ItemType itemType, T value)
        {
            string T_TYPE_COLLECTION_KEY_NAME = typeof(T).FullName + ".";
            lock (_lock)
            {
                if (!COLLECTION.ContainsKey(T_TYPE_COLLECTION_KEY_NAME))
                {
                    COLLECTION.Add(T_TYPE_COLLECTION_KEY_NAME, new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(T_TYPE_COLLECTION_KEY_NAME)));
                }
            }

            lock (_lock)
            {
                if (COLLECTION[T_TYPE_COLLECTION_KEY_NAME].CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                {
                    COLLECTION[T_TYPE_COLLECTION_KEY_NAME].ChangeCulture(Thread.CurrentThread.CurrentCulture);
                }
            }

            if (collection.ContainsKey(series))
                return collection[series].GetText<T>(itemType,value);

            lock (_lock)
            {
                if (COLLECTION[T_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString()))
                    return COLLECTION[T_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()];
            }

            if (value.GetType().IsEnum)
                return (value as Enum).GetDescription();

            return value.ToString();
        }


        /// <summary>
        /// Adds nothing to the base, so NY2A gets only the shared trigger-mode and patch-setting
        /// texts.
        /// </summary>
        private class CollectionText_NY2AA : CollectionText_NY2XA
        {
            public CollectionText_NY2AA()
                : base()
            {
            }
        }
        /// <summary>
        /// Adds nothing to the base, so NY2B texts match NY2A.
        /// </summary>
        private class CollectionText_NY2BA : CollectionText_NY2XA
        {
            public CollectionText_NY2BA()
                : base()
            {
            }
        }
        private class CollectionText_NY2CA : CollectionText_NY2XA
        {
            internal CollectionText_NY2CA()
                : base()
            {
                // Uses Add, so these types must not already be in the base Collection;
                // StepTableType and PinType are not, but adding PatchSettingType this way would
                // throw ArgumentException.
                Collection.Add(typeof(StepTableType), new TextTree_StepTableType());
                Collection.Add(typeof(PinType), new TextTree_PinTypeType());
                // Keyed by item rather than type: for ItemType.InternalFeedbackKey_2nd a
                // PinType.O5 value reads "OKY2" instead of "OKY2/O5" from the per-type tree.
                Collection2.Add(ItemType.InternalFeedbackKey_2nd,new TextTree_InternalFeedbackKey());
            }
            private class TextTree_StepTableType : TextTree<StepTableType>
            {
                internal TextTree_StepTableType()
                    : base()
                {
                    // Checked before the dictionary, so the indexer text below is used only when
                    // this collection has no OKY1 item in its current culture; items are looked up
                    // by the enum member name.
                    LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(
                        new Dictionary<string, string>()
                        {
                            {"en-US",@"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1 Step Table</OKY1></LangSettings>"},
                            {"zh-CN",@"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1 语音表格</OKY1></LangSettings>"},
                            {"zh-TW",@"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>OKY1 語音表格</OKY1></LangSettings>"}
                        }
                        );
                    this[StepTableType.OKY1] = "OKY1 Step Table";
                }
            }
            private class TextTree_PinTypeType : TextTree<PinType>
            {
                internal TextTree_PinTypeType()
                    : base()
                {
                    // Only O5 and Disable have fixed text; other pins fall to resource messages,
                    // then the enum description.
                    this[PinType.O5] = "OKY2/O5";
                    this[PinType.Disable] = "OKY1";
                }
            }
            /// <summary>
            /// Holds no inline collection, so O5 always resolves to its fixed text here; registered
            /// by item in Collection2, not by type.
            /// </summary>
            private class TextTree_InternalFeedbackKey : TextTree<PinType>
            {
                internal TextTree_InternalFeedbackKey()
                    : base()
                {
                    this[PinType.O5] = "OKY2";
                }
            }
        }
        private class CollectionText_NY2DA : CollectionText_NY2XA
        {
            internal CollectionText_NY2DA()
                : base()
            {
                // Uses the indexer rather than Add, so this PatchSettingType tree replaces the
                // base one instead of throwing on the duplicate key.
                Collection[typeof(StepTableType)] = new TextTree_StepTableType();
                Collection[typeof(PatchSettingType)] = new TextTree_PatchSettingType();
                Collection[typeof(ChannelModeType)] = new TextTree_ChannelModeType();
            }
            private class TextTree_StepTableType : TextTree<StepTableType>
            {
                internal TextTree_StepTableType()
                    : base()
                {
                    LOCAL_COLLECTION = new Quaneno.Globalization.MessageCollection(
                        new Dictionary<string, string>()
                        {
                            {"en-US",@"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>IO1 Step Table</OKY1></LangSettings>"},
                            {"zh-CN",@"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>IO1 语音表格</OKY1></LangSettings>"},
                            {"zh-TW",@"<?xml version=""1.0"" encoding=""utf-8""?><LangSettings><OKY1>IO1 語音表格</OKY1></LangSettings>"}
                        }
                        );
                    this[StepTableType.OKY1] = "IO1 Step Table";
                }
            }
            /// <summary>
            /// With this tree in place of the base one, _6Octave has no fixed text under NY2D and
            /// resolves through resource messages or its enum description.
            /// </summary>
            private class TextTree_PatchSettingType : TextTree<PatchSettingType>
            {
                internal TextTree_PatchSettingType()
                    : base()
                {
                    this[PatchSettingType._7Octave] = "Octave 2 ~ 7";
                    this[PatchSettingType._8Octave] = "Octave 3 ~ 8 (N/A for OTP)";
                }
            }
            /// <summary>
            /// Only Mono has fixed text; other channel modes use resource messages or the enum
            /// description.
            /// </summary>
            private class TextTree_ChannelModeType : TextTree<ChannelModeType>
            {
                internal TextTree_ChannelModeType()
                    : base()
                {
                    this[ChannelModeType.Mono] = "Single (N/A for OTP)";
                }
            }
        }
        /// <summary>
        /// Base provider: Collection maps a value type to its text tree, Collection2 maps an item
        /// to a tree that wins over the type mapping. Subclass constructors run after this one, so
        /// they can add to or replace these defaults.
        /// </summary>
        private abstract class CollectionText_NY2XA
        {
            protected Dictionary<Type, iTextTree> Collection { get; }
            protected Dictionary<ItemType, iTextTree> Collection2 { get; }
            /// <summary>
            /// Resource collections of this provider alone, separate from the outer class's
            /// COLLECTION.
            /// </summary>
            private readonly Dictionary<string, Quaneno.Globalization.MessageCollection> COLLECTION = new Dictionary<string, Quaneno.Globalization.MessageCollection>();

            protected CollectionText_NY2XA()
            {
                this.Collection = new Dictionary<Type, iTextTree>() {
                    {typeof(PinTriggerMode1), new TextTree_PinTriggerMode1()},
                    {typeof(PinTriggerMode2), new TextTree_PinTriggerMode2()},
                    {typeof(PinTriggerMode3), new TextTree_PinTriggerMode3()},
                    {typeof(PatchSettingType),new TextTree_PatchSettingType()}

                };
                Collection2 = new Dictionary<ItemType, iTextTree>();
            }
            /// <summary>
            /// A tree registered for T answers outright with its own fallbacks; otherwise the order
            /// is resource message for T, enum description, then ToString.
            /// </summary>
            public string GetText<T>(T value)
            {
                if (Collection.ContainsKey(typeof(T)))
                    return Collection[typeof(T)].GetText<T>(value);
                string T_TYPE_COLLECTION_KEY_NAME = typeof(T).FullName + ".";
                if (!COLLECTION.ContainsKey(T_TYPE_COLLECTION_KEY_NAME))
                {
                    COLLECTION.Add(T_TYPE_COLLECTION_KEY_NAME, new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(T_TYPE_COLLECTION_KEY_NAME)));
                }
                if (COLLECTION[T_TYPE_COLLECTION_KEY_NAME].CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                {
                    COLLECTION[T_TYPE_COLLECTION_KEY_NAME].ChangeCulture(Thread.CurrentThread.CurrentCulture);
                }
                if (COLLECTION[T_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString()))
                    return COLLECTION[T_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()];
                if (value.GetType().IsEnum)
                    return (value as Enum).GetDescription();
                return value.ToString();
            }
            /// <summary>
            /// Item override first, then type tree, then enum description or ToString; unlike the
            /// one-argument overload this path does not consult resource messages itself.
            /// </summary>
            public string GetText<T>(ItemType itemType, T value)
            {
                if (Collection2.ContainsKey(itemType))
                    return Collection2[itemType].GetText<T>(value);
                if (Collection.ContainsKey(typeof(T)))
                    return Collection[typeof(T)].GetText<T>(value);
                if (value.GetType().IsEnum)
                    return (value as Enum).GetDescription();
                return value.ToString();
            }
            private class TextTree_PinTriggerMode1 : TextTree<PinTriggerMode1>
            {
                internal TextTree_PinTriggerMode1()
                    : base()
                {
                    this[PinTriggerMode1.Edge] = "Edge";
                    this[PinTriggerMode1.Level] = "Level";
                }
            }
            private class TextTree_PinTriggerMode2 : TextTree<PinTriggerMode2>
            {
                internal TextTree_PinTriggerMode2()
                    : base()
                {
                    this[PinTriggerMode2.Hold] = "Hold";
                    this[PinTriggerMode2.Unhold] = "Unhold";
                }
            }
            private class TextTree_PinTriggerMode3 : TextTree<PinTriggerMode3>
            {
                internal TextTree_PinTriggerMode3()
                    : base()
                {
                    this[PinTriggerMode3.Irretrigger] = "Irretrigger";
                    this[PinTriggerMode3.Retrigger] = "Retrigger";
                }
            }
            /// <summary>
            /// Default patch labels used by NY2A, NY2B and NY2C; NY2D replaces this tree with its
            /// own.
            /// </summary>
            private class TextTree_PatchSettingType : TextTree<PatchSettingType>
            {
                internal TextTree_PatchSettingType()
                    : base()
                {
                    this[PatchSettingType._7Octave] = "8 Node Patch (Octave 2 ~ 7)";
                    this[PatchSettingType._6Octave] = "16 Node Patch (Octave 2 ~ 6)";
                    this[PatchSettingType._8Octave] = "8 Node Patch (Octave 3 ~ 8) (N/A for OTP)";
                }
            }
        }
        /// <summary>
        /// A dictionary of fixed text per value that also carries two message collections: an
        /// optional inline one a subclass may set and one loaded from resources for T.
        /// </summary>
        private class TextTree<T> : Dictionary<T, string>, iTextTree
        {
            private readonly Quaneno.Globalization.MessageCollection COLLECTION;
            private readonly String T_TYPE_COLLECTION_KEY_NAME = typeof(T).FullName + ".";
            /// <summary>
            /// Null unless a subclass constructor sets it; both inline checks in GetItemText are
            /// skipped while it is null.
            /// </summary>
            protected Quaneno.Globalization.MessageCollection LOCAL_COLLECTION { private get; set; }
            internal TextTree()
                : base()
            {
                // Loaded per tree instance, so each tree keeps its own resource collection for T
                // apart from those in the outer classes.
                COLLECTION = new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(T_TYPE_COLLECTION_KEY_NAME));
            }
            /// <summary>
            /// Order: inline collection, fixed dictionary text, resource message, enum description;
            /// a non-enum value matching none gets an empty string, not ToString as in the outer
            /// GetText methods.
            /// </summary>
            public string GetItemText(T value)
            {

                if (LOCAL_COLLECTION != null && LOCAL_COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                {
                    LOCAL_COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                }
                if (LOCAL_COLLECTION != null && LOCAL_COLLECTION.Items.ContainsKey(value.ToString()))
                    return LOCAL_COLLECTION.Items[value.ToString()];
                if (this.ContainsKey(value))
                    return this[value];

                if (COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                {
                    COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                }
                if (COLLECTION.Items.ContainsKey(value.ToString()))
                    return COLLECTION.Items[value.ToString()];
                if (!value.GetType().IsEnum)
                    return String.Empty;
                return (value as Enum).GetDescription();
            }
            /// <summary>
            /// value must be a T, or the (T) casts throw InvalidCastException; this matters for
            /// item overrides, whose tree type must match the type of the value passed.
            /// </summary>
            private string GetItemText(object value)
            {

                if (LOCAL_COLLECTION != null && LOCAL_COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                {
                    LOCAL_COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                }
                if (LOCAL_COLLECTION != null && LOCAL_COLLECTION.Items.ContainsKey(value.ToString()))
                    return LOCAL_COLLECTION.Items[value.ToString()];
                if (this.ContainsKey((T)value))
                    return this[(T)value];

                if (COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                {
                    COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                }
                if (COLLECTION.Items.ContainsKey(value.ToString()))
                    return COLLECTION.Items[value.ToString()];
                if (!value.GetType().IsEnum)
                    return String.Empty;
                return (value as Enum).GetDescription();
            }

            public string GetText<V>(V value)
            {
                // The cast to object selects the private object overload, because an object
                // argument does not convert implicitly to T.
                return GetItemText((object)value);
            }
        }
        /// <summary>
        /// Lets trees of different T share one dictionary; the generic method accepts any type, so
        /// type checking happens only in the tree's casts.
        /// </summary>
        private interface iTextTree
        {
            string GetText<T>(T value);
        }

    }
}
