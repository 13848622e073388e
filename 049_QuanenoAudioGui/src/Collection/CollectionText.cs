/*
 * Turns option values into display text. GetText first looks for a fixed text tree registered for
 * the value's declared type. Failing that, an enum value is looked up in a resource message
 * collection that is cached per enum type and reloaded when the thread culture changes, falling
 * back to the enum description; any other value uses ToString. CollectionText_NX1 keeps this
 * lookup but replaces the base tree for the noise filter optimizer type with its own labels.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Util;

namespace Quaneno.Audio.Gui.Collection
{
    #region CollectionText
    internal class CollectionText
    {
        #region Field
        /// <summary>
        /// Cache of resource message collections, keyed by enum full name plus a trailing dot and
        /// filled lazily by GetText.
        /// </summary>
        private readonly Dictionary<string, Quaneno.Globalization.MessageCollection> _collections;
        #endregion

        #region collection
        protected Dictionary<Type, iTextTree> collection = new Dictionary<Type, iTextTree>();
        #endregion

        #region Constructor
        internal CollectionText()
        {
            this._collections = new Dictionary<string, Quaneno.Globalization.MessageCollection>();

            // Registered under the declared type, so GetText only finds this tree when T is
            // exactly NoiseFilterEqOptimizerType.
            collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
        }
        #endregion

        #region GetText
        public string GetText<T>(T value)
        {
            if (this.collection.ContainsKey(typeof(T)))
                return this.collection[typeof(T)].GetText(value);
            // value.GetType() makes a null value throw here. The key below uses the declared type
            // T instead, so GetText<object>(someEnum) looks up the resource prefix
            // "System.Object.".
            if (value.GetType().IsEnum)
            {
                string key = typeof(T).FullName + ".";
                Quaneno.Globalization.MessageCollection collection = null;
                if (this._collections.ContainsKey(key))
                {
                    // A cached collection is switched only when its culture is unset or its LCID
                    // differs from the current thread's, so repeated calls in one culture skip the
                    // reload.
                    if (this._collections[key].CultureInfo == null ||
                        this._collections[key].CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                        this._collections[key].ChangeCulture(Thread.CurrentThread.CurrentCulture);
                    collection = this._collections[key];
                }
                else
                {
                    collection = new Quaneno.Globalization.MessageCollection(MessageFactory.GetResourcesString(key));
                    collection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                    this._collections.Add(key, collection);
                }
                // Items are keyed by value.ToString(), which is the member name for a defined
                // value; a name with no entry falls back to the enum description.
                if (!collection.Items.ContainsKey(value.ToString())) return (value as Enum).GetDescription();
                return collection.Items[value.ToString()];
            }
            else return value.ToString();
        }
        #endregion

        #region TextTree_NoiseFilterEqOptimizerType
        private class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType>
        {
            public TextTree_NoiseFilterEqOptimizerType()
            {
                this[NoiseFilterEqOptimizerType.Sharp1] = "+1 Sharp";
                this[NoiseFilterEqOptimizerType.Default] = "+0";
                this[NoiseFilterEqOptimizerType.Smooth1] = "-1 Smooth";
            }
        }
        #endregion
    }
    #endregion

    #region TextTree
    internal class TextTree<T> : Dictionary<T, string>, iTextTree
    {
        #region GetItemText
        public string GetItemText(T value)
        {
            if (this.ContainsKey(value)) return this[value];
            if (!value.GetType().IsEnum) return value.ToString();
            return (value as Enum).GetDescription();
        }
        /// <summary>
        /// GetText&lt;V&gt; binds to this overload rather than the public one, because V is not
        /// known to be T at compile time; the cast to T throws when value has another type.
        /// </summary>
        private string GetItemText(object value)
        {
            if (this.ContainsKey((T)value)) return this[(T)value];
            if (!value.GetType().IsEnum) return value.ToString();
            return (value as Enum).GetDescription();
        }
        #endregion

        #region GetText
        public string GetText<V>(V value)
        {
            return this.GetItemText(value);
        }
        #endregion
    }
    #endregion

    #region CollectionText_NX1
    internal class CollectionText_NX1 : CollectionText
    {
        public CollectionText_NX1()
        {
            // The base constructor has already registered its tree for this type, and this
            // assignment overwrites that entry so NX1 shows these labels instead.
            this.collection[typeof(NoiseFilterEqOptimizerType)] = new TextTree_NoiseFilterEqOptimizerType();
        }

        #region TextTree_NoiseFilterEqOptimizerType
        private class TextTree_NoiseFilterEqOptimizerType : TextTree<NoiseFilterEqOptimizerType>
        {
            public TextTree_NoiseFilterEqOptimizerType()
            {
                this[NoiseFilterEqOptimizerType.Sharp1] = "+1";
                this[NoiseFilterEqOptimizerType.Default] = "+0 Default";
                this[NoiseFilterEqOptimizerType.Smooth1] = "-1";
            }
        }
        #endregion
    }
    #endregion
}
