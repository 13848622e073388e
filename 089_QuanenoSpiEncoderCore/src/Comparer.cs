/*
 * Orders values by their index in the given array; absent values get -1 and sort first. With
 * [C,A,B], Compare(A,B) is -1.
 */
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core
{
    public class Comparer<T> : IComparer<T>
    {
        private readonly T[] _Items;

        public Comparer(T[] items) => _Items = items;

        public int Compare(T x, T y)
        {
            List<T> list = new List<T>(_Items);

            if (list.IndexOf(x) > list.IndexOf(y))
                return 1;
            else if (list.IndexOf(x) < list.IndexOf(y))
                return -1;

            return 0;
        }
    }
}
