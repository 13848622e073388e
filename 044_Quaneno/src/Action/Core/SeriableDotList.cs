/*
 * Serializable wrapper around a private list of IDot that exposes adding, clearing, lookup,
 * removal, a count and a read-only indexer. Contains and Remove use the list's default equality,
 * and AddRange with a null list throws.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class SeriableDotList
    {
        private readonly List<IDot> dots = new List<IDot>();

        public void Add(IDot dot)
        {
            dots.Add(dot);
        }

        public void AddRange(List<IDot> dots)
        {
            this.dots.AddRange(dots);
        }

        public void Clear()
        {
            dots.Clear();
        }

        public bool Contains(IDot dot)
        {
            return dots.Contains(dot);
        }

        public bool Remove(IDot dot)
        {
            return dots.Remove(dot);
        }

        public void RemoveAt(int index)
        {
            dots.RemoveAt(index);
        }

        public int Count
        {
            get { return dots.Count; }
        }

        /// <summary>
        /// There is no setter, and an index out of range throws.
        /// </summary>
        public IDot this[int index]
        {
            get { return dots[index]; }
        }
    }
}
