/*
 * Turns option values into display text. GetText<T>(value) first tries a per-type ITextTree in
 * COLLECTION. For an enum with no tree, it loads a MessageCollection from resources, caches it per
 * enum type and re-localizes it when the thread culture changes; if a member is missing from that
 * collection, the text falls back to the member's Description attribute. The ItemType overload
 * checks SUB_COLLECTION instead. Nothing in this class fills COLLECTION or SUB_COLLECTION, so they
 * stay empty unless a subclass adds entries.
 */
using Quaneno.Globalization;
using Quaneno.CALVAVO.Core.Util;
using Quaneno.CALVAVO.Core.Properties;
using System;
using System.Collections.Generic;
using System.Threading;
using Quaneno.Util;

namespace Quaneno.CALVAVO.Core.Collection
{
    internal class OptionTextCollection
    {
        protected Dictionary<Type, ITextTree> COLLECTION { get; } = new Dictionary<Type, ITextTree>();
        protected Dictionary<ItemType, ITextTree> SUB_COLLECTION { get; } = new Dictionary<ItemType, ITextTree>();
        protected Dictionary<string, MessageCollection> GLOBALIZATION_COLLECTION { get; } = new Dictionary<string, MessageCollection>();

        public OptionTextCollection() 
		{
        }

        public string GetText<T>(T value)
		{
            if (COLLECTION.ContainsKey(typeof(T)))
			{
                var collection = COLLECTION[typeof(T)] as ITextTree;
                return collection.GetText<T>(value);
			}
            else if (value.GetType().IsEnum)
            {
                // The full enum name plus a dot serves as both the cache key and the resource
                // name; for InterfaceType it is "Quaneno.CALVAVO.Core.InterfaceType.".
                var enumString = typeof(T).FullName + ".";
                MessageCollection messageCollection;
                if (this.GLOBALIZATION_COLLECTION.ContainsKey(enumString))
				{
                    // A cached collection is reloaded only when it has no culture yet or its LCID
                    // differs from the current thread's culture, so repeated calls in the same
                    // culture reuse the loaded texts.
                    if (this.GLOBALIZATION_COLLECTION[enumString].CultureInfo == null ||
                        this.GLOBALIZATION_COLLECTION[enumString].CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
					{
                        this.GLOBALIZATION_COLLECTION[enumString].ChangeCulture(Thread.CurrentThread.CurrentCulture);
                    }
                    messageCollection = this.GLOBALIZATION_COLLECTION[enumString];
                }
				else
				{
                    messageCollection = new MessageCollection(MessageUtil.GetResourcesString(enumString));
                    messageCollection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                    this.GLOBALIZATION_COLLECTION.Add(enumString, messageCollection);
                }
                // Entries are keyed by the member name; a member absent from the resources falls
                // back to its Description attribute, e.g. InterfaceType.UART gives "UART".
                if (!messageCollection.Items.ContainsKey(value.ToString()))
				{
                    return (value as System.Enum).GetDescription();
                }
                return messageCollection.Items[value.ToString()];
            }
            return value.ToString();
		}

        /// <summary>
        /// When the item has no sub-tree, an enum value gives its Description text, but any other
        /// value gives the ItemType's name rather than the value itself.
        /// </summary>
        public string GetText<T>(ItemType type, T value)
		{
            if (SUB_COLLECTION.ContainsKey(type))
			{
                var collection = SUB_COLLECTION[type] as ITextTree;
                return collection.GetText<T>(value);
			}
            else if (value is System.Enum)
                return (value as System.Enum).GetDescription();
            else
                return type.ToString();
        }
    }
}
