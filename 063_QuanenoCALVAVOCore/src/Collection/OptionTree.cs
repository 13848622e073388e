/*
 * Maps each ItemType to an untyped array of choices; GetItems<T> copies that array into a new
 * typed array, casting every element, and returns null for an unknown item.
 */
using System.Collections.Generic;

namespace Quaneno.CALVAVO.Core.Collection
{
    internal class OptionTree : Dictionary<ItemType, object[]>
    {
        public T[] GetItems<T>(ItemType type)
		{
            if (this.ContainsKey(type))
			{
                T[] items = new T[this[type].Length];
                for (int index = 0; index < this[type].Length; index++)
				{
                    items[index] = (T)this[type][index];
				}
                return items;
			}
            return null;
		}
    }
}
