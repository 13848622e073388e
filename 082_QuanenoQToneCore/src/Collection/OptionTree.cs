/*
 * Maps an item type to an array of option objects; GetItems returns them cast to T, null for an
 * absent item, and throws InvalidCastException for a mismatched element.
 */
using System.Collections.Generic;

namespace Quaneno.QTone.Core.Collection
{
    internal class OptionTree: Dictionary<ItemType, object[]>
    {
        public T[] GetItems<T>(ItemType type)
        {
            if (this.ContainsKey(type))
            {
                T[] Result = new T[this[type].Length];
                for (int i = 0; i < this[type].Length; i++)
                {
                    Result[i] = (T)this[type][i];
                }
                return Result;
            }
            return null;
        }
    }
}
