/*
 * Maps each ItemType to its boxed option values. GetItems copies them into a new typed array,
 * casting each element, and returns null for an unregistered type.
 */
using System.Collections.Generic;

namespace Quaneno.OTP_Writing_Times.Core.Collection
{
    internal class OptionTree : Dictionary<ItemType, object[]>
    {
        public T[] GetItems<T>(ItemType type)
        {
            if (ContainsKey(type))
            {
                T[] result = new T[this[type].Length];
                for (int i = 0; i < this[type].Length; i++)
                {
                    result[i] = (T)this[type][i];
                }
                return result;
            }
            return null;
        }
    }
}
