using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Comparer<T>
    /// </summary>
    public class Comparer<T> : IComparer<T>
    {
        // 項目
        private readonly T[] _Items;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="items"></param>
        public Comparer(T[] items)
        {
            _Items = items;
        }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(T x, T y)
        {
            // Items are ordered by their position in the given array. Items not in the array get
            // -1 and sort first; for duplicates the first position counts.
            var L = new List<T>(_Items);
            return L.IndexOf(x).CompareTo(L.IndexOf(y));
        }
    }
}
