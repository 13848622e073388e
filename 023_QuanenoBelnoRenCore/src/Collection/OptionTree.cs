using System;
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Collection
{
    /// <summary>
    /// class
    /// </summary>
    internal class OptionListCollection : OptionTree
    {
    }

    /// <summary>
    /// class
    /// </summary>
    internal class OptionTree : Dictionary<ItemType, object[]>
    {
        #region GetItems

        /// <summary>
        /// gets option items
        /// </summary>
        public T[] GetItems<T>(ItemType type)
        {
            // If target data has stored
            if (ContainsKey(type))
            {
                // gets target data
                var c = new T[this[type].Length];
                // Copies each stored object into a typed array. The cast throws
                // InvalidCastException if any element is not a T, and a null element also throws
                // when T is a value type.
                for (Int32 i = 0; i < this[type].Length; i++)
                {
                    c[i] = (T)this[type][i];
                }
                // The caller gets a new array on each call, so changing it leaves the stored items
                // unchanged. A type that is not stored returns null, not an empty array.
                return c;
            }

            // If target data has never stored
            return null;
        }
        #endregion
    }
}
