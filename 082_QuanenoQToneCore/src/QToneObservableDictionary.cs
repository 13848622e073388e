/*
 * Adds ordering of dictionary entries by a caller-supplied key sequence, handed to the inherited
 * Sort as a comparer.
 */
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QTone.Core
{
    public class QToneObservableDictionary<TKey, TValue> : ObservableDictionary<TKey, TValue>
    {
        internal void IoPinSort(TKey[] items)
        {
            Sort(new Comparer<TKey>(items));
        }

        private class Comparer<T> : IComparer<T>
        {
            private readonly T[] _Items;

            internal Comparer(T[] items)
            {
                _Items = items;
            }

            /// <summary>
            /// Orders keys by their position in _Items. With _Items [B, A], Compare(A, B) returns
            /// 1, so B sorts first. A key missing from _Items has index -1 and sorts before all
            /// listed keys. The list is rebuilt on every comparison.
            /// </summary>
            public int Compare(T x, T y)
            {
                var list = new List<T>(_Items);

                if (list.IndexOf(x) > list.IndexOf(y))
                {
                    return 1;
                }
                else if (list.IndexOf(x) < list.IndexOf(y))
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
