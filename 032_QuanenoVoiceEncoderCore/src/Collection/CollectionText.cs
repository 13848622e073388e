/*
 * Turns option values into display text. CollectionText.GetText first looks for a label table
 * registered for the value's static type. For other enums it falls back to localized resource
 * text, which it loads once per type and caches, and for everything else to ToString. Each
 * per-chip subclass runs the base constructor, which registers the NoiseFilterEqOptimizerType
 * labels, and then adds its own ChipSeries labels, so one instance answers for both types.
 */
namespace Quaneno.VoiceEncoder.Core.Collection {
    using System;
    using System.Collections.Generic;
    using Quaneno.Core;
    using Quaneno.Globalization;
    using Quaneno.Util;
    using Quaneno.VoiceEncoder.Core.Factory;

    internal class CollectionText {
        /// <summary>
        /// Cache of localized resource collections, keyed by the enum type's full name plus a
        /// trailing dot and filled lazily by GetText.
        /// </summary>
        private readonly Dictionary<string, Quaneno.Globalization.MessageCollection> _collections = null;
        /// <summary>
        /// Label tables per type; protected so subclass constructors can add entries after the base
        /// constructor has run.
        /// </summary>
        protected Dictionary<Type, iTextTree> collection = new Dictionary<Type, iTextTree>();

        internal CollectionText() {
            _collections = new Dictionary<string, Quaneno.Globalization.MessageCollection>();
            collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
        }

        public string GetText<T>(T value) {
            // The lookup uses typeof(T), the static type, so a value passed as object or Enum
            // misses these tables even when its runtime type is registered; for example
            // GetText(NoiseFilterEqOptimizerType.Minus1) returns "-1 Smooth".
            if (collection.ContainsKey(typeof(T)))
                return collection[typeof(T)].GetText(value);
            else if (value.GetType().IsEnum) {
                string fullName = $"{typeof(T).FullName}.";
                // This local hides the protected field of the same name for the rest of the
                // branch.
                Quaneno.Globalization.MessageCollection collection = null;
                if (_collections.ContainsKey(fullName)) {
                    // A cached collection is switched to the current culture when it has none yet
                    // or the thread's LCID has changed since it was loaded, so text follows
                    // culture changes without building a new collection.
                    if (_collections[fullName].CultureInfo == null || _collections[fullName].CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                        _collections[fullName].ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);

                    collection = _collections[fullName];
                } else {
                    collection = new Quaneno.Globalization.MessageCollection(fullName.GetResourcesString());
                    collection.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                    _collections.Add(fullName, collection);
                }

                // Resource items are keyed by the enum member name; members without an entry use
                // EnumEx.GetDescription instead.
                return collection.Items.ContainsKey(value.ToString()) ? collection.Items[value.ToString()] : EnumEx.GetDescription((object)value as Enum);
            } else
                return value.ToString();
        }

        private class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType> {
            public TextTree_NoiseFilterEqOptimizerType() {
                this[NoiseFilterEqOptimizerType.Plus1] = "+1 Sharp";
                this[NoiseFilterEqOptimizerType.Equal0] = "+0";
                this[NoiseFilterEqOptimizerType.Minus1] = "-1 Smooth";
            }
        }
    }

    /// <summary>
    /// Label dictionary for one type, stored under the non-generic iTextTree interface so it can be
    /// queried with a value of any type; values without an entry fall back to the enum description
    /// or ToString.
    /// </summary>
    internal class TextTree<T> : Dictionary<T, string>, iTextTree {
        public string GetItemText(T value) {
            if (this.ContainsKey(value)) return this[value];
            return value.GetType().IsEnum ? EnumEx.GetDescription((object)value as Enum) : value.ToString();
        }

        private string GetItemText(object value) {
            // The cast to T throws InvalidCastException when the boxed value is not a T, so the
            // value must be of the table's own type, which CollectionText.GetText ensures by
            // keying tables on typeof(T).
            if (this.ContainsKey((T)value)) return this[(T)value];
            return value.GetType().IsEnum ? EnumEx.GetDescription(value as Enum) : value.ToString();
        }

        public string GetText<V>(V value) {
            // Boxing to object selects the private object overload rather than GetItemText(T).
            return GetItemText((object)value);
        }
    }

    internal class CollectionText_NY2 : CollectionText {
        public CollectionText_NY2() {
            // Added after the base constructor runs, so this instance also keeps the
            // NoiseFilterEqOptimizerType labels.
            collection[typeof(ChipSeries)] = new TextTree_ChipSeries();
        }

        class TextTree_ChipSeries : TextTree<ChipSeries> {
            public TextTree_ChipSeries() {
                this[ChipSeries.N900A] = "NY2A";
                this[ChipSeries.NY2B] = "NY2B";
                this[ChipSeries.N900MA] = "NY2C";
            }
        }
    }

    internal class CollectionText_NY3 : CollectionText {
        public CollectionText_NY3() {
            collection[typeof(ChipSeries)] = new TextTree_ChipSeries();
        }

        class TextTree_ChipSeries : TextTree<ChipSeries> {
            public TextTree_ChipSeries() {
                this[ChipSeries.N300D] = "NY3A(D)";
                this[ChipSeries.N300E] = "NY3A(E)";
                this[ChipSeries.NY3B] = "NY3B";
                this[ChipSeries.NY3C] = "NY3C";
                this[ChipSeries.NY3D] = "NY3D";
                this[ChipSeries.N300L] = "NY3L";
                this[ChipSeries.N300M] = "NY3M";
                this[ChipSeries.N300W4] = "NY3W(4-bit)";
                this[ChipSeries.N300W5] = "NY3W(5-bit)";
            }
        }
    }

    internal class CollectionText_NY4 : CollectionText {
        public CollectionText_NY4() {
            collection[typeof(ChipSeries)] = new TextTree_ChipSeries();
        }

        class TextTree_ChipSeries : TextTree<ChipSeries> {
            public TextTree_ChipSeries() {
                this[ChipSeries.N400S] = "NY4";
            }
        }
    }

    internal class CollectionText_NY5 : CollectionText {
        public CollectionText_NY5() {
            collection[typeof(ChipSeries)] = new TextTree_ChipSeries();
        }

        class TextTree_ChipSeries : TextTree<ChipSeries> {
            public TextTree_ChipSeries() {
                this[ChipSeries.N500A] = "NY5A";
                this[ChipSeries.N500B] = "NY5B";
                this[ChipSeries.N500M] = "NY5C";
            }
        }
    }

    internal class CollectionText_IxbeZo : CollectionText {
        /// <summary>
        /// Registers nothing extra, so only the base NoiseFilterEqOptimizerType labels and the
        /// resource fallback apply.
        /// </summary>
        public CollectionText_IxbeZo() {

        }
    }

    internal class CollectionText_NY6 : CollectionText {
        public CollectionText_NY6() {

        }
    }

    internal class CollectionText_VALRATRA : CollectionText {
        public CollectionText_VALRATRA() {
            collection[typeof(ChipSeries)] = new TextTree_ChipSeries();
        }

        class TextTree_ChipSeries : TextTree<ChipSeries> {
            public TextTree_ChipSeries() {
                this[ChipSeries.N700A] = "NY7A";
                this[ChipSeries.N700R] = "NY7B";
                this[ChipSeries.N700M] = "NY7C";
            }
        }
    }
}
