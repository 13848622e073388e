/*
 * Orders values by their position in the given array, so a sort follows that array's order.
 */
using System.Collections.Generic;

namespace Quaneno.VoiceEncoder.Core
{
    public class Comparer<T> : IComparer<T>
    {
        private readonly T[] _Items;
        public Comparer(T[] items)
        {
            _Items = items;
        }

        public int Compare(T x, T y)
        {
            var lst = new List<T>(_Items);

            // Values missing from the array get index -1 and so sort before every listed value.
            if (lst.IndexOf(x) > lst.IndexOf(y))
                return 1;

            else if (lst.IndexOf(x) < lst.IndexOf(y))
                return -1;

            return 0;
        }
    }
}
