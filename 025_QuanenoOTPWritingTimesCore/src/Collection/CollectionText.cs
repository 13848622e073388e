/*
 * Turns a value into display text for the current thread culture. A null value gives an empty
 * string, a type with a registered iTextTree defers to that tree, an enum is looked up in a
 * localized message set for its type, and any other value uses ToString. Each enum type's message
 * set is created once and cached in _collections, then switched to the thread culture whenever the
 * culture's LCID changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Quaneno.Globalization;
using Quaneno.OTP_Writing_Times.Core.Factory;
using Quaneno.Util;

namespace Quaneno.OTP_Writing_Times.Core.Collection
{
    internal class CollectionText
    {
        /// <summary>
        /// Keyed by the enum's full name plus a trailing dot, which is the same key MessageFactory
        /// switches on.
        /// </summary>
        readonly Dictionary<string, Quaneno.Globalization.MessageCollection> _collections;
        protected Dictionary<Type, iTextTree> collection = new Dictionary<Type, iTextTree>();

        internal CollectionText()
        {
            _collections = new Dictionary<string, Quaneno.Globalization.MessageCollection>();
        }

        public string GetText<T>(T value)
        {
            if (value == null)
                return string.Empty;
            if (collection.ContainsKey(typeof(T)))
                return collection[typeof(T)].GetText<T>(value);

            if (value.GetType().IsEnum)
            {
                // For ItemType.Client this gives "Quaneno.OTP_Writing_Times.Core.ItemType.", which
                // MessageFactory maps to the ItemType resources; the lookup below then uses the
                // member name "Client".
                string key = typeof(T).FullName + ".";
                Quaneno.Globalization.MessageCollection enum_collection;
                if (_collections.ContainsKey(key))
                {
                    if (_collections[key].CultureInfo == null || _collections[key].CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                        _collections[key].ChangeCulture(Thread.CurrentThread.CurrentCulture);
                    enum_collection = _collections[key];
                }
                else
                {
                    enum_collection = new Quaneno.Globalization.MessageCollection(key.GetResourcesString());
                    enum_collection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                    _collections.Add(key, enum_collection);
                }
                // A member with no localized entry falls back to the enum's GetDescription text.
                if (!enum_collection.Items.ContainsKey(value.ToString()))
                    return (value as Enum).GetDescription();
                return enum_collection.Items[value.ToString()];
            }
            return value.ToString();
        }
    }
}
