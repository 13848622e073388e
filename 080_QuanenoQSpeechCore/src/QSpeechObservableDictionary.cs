/*
 * Adds to the observable dictionary a sort that orders entries by where their keys appear in an
 * array the caller supplies.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core
{
    public class QSpeechObservableDictionary<TKey, TValue> : ObservableDictionary<TKey, TValue>
    {
        internal void IoPinSort(TKey[] items)
        {
            this.Sort(new Comparer<TKey>(items));
        }
        private class Comparer<T> : IComparer<T>
        {
            private readonly T[] _Items;
            internal Comparer(T[] items)
            {
                _Items = items;
            }
            /// <summary>
            /// Ranks keys by their index in items, so with items {P05, P03}, P03 compares after
            /// P05. Keys absent from items get index -1 and sort first, and two absent keys compare
            /// equal.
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
