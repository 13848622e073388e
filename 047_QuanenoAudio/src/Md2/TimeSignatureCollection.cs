/*
 * Keeps time signatures in ascending Offset order by sorting the list again after each Add or
 * Remove. Indexing and enumeration therefore return the earliest signature first. List.Sort is not
 * stable, so signatures with equal offsets can end up in either order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Md2
{
    public class TimeSignatureCollection : ICollection<TimeSignature>
    {
        private readonly List<TimeSignature> items = new List<TimeSignature>();

        public void Add(TimeSignature item)
        {
            this.items.Add(item);
            // Sorting after every insert keeps index 0 the earliest, whatever order the events
            // arrive in.
            this.items.Sort(Comparison);
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public bool Contains(TimeSignature item)
        {
            // TimeSignature does not override Equals, so Contains and Remove match only the same
            // instance and not an equal-valued copy.
            return this.items.Contains(item);
        }

        public void CopyTo(TimeSignature[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        public bool Remove(TimeSignature item)
        {
            bool result = this.items.Remove(item);
            this.items.Sort(Comparison);
            return result;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public TimeSignature this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// Orders by Offset ascending: offsets 960 and 0 put the 0 entry first, and equal offsets
        /// compare as 0.
        /// </summary>
        private static int Comparison(TimeSignature x, TimeSignature y)
        {
            if (x.Offset > y.Offset)
            {
                return 1;
            }
            else if (x.Offset < y.Offset)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Yields items in the current sorted order.
        /// </summary>
        public IEnumerator<TimeSignature> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
