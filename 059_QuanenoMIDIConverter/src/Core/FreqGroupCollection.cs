/*
 * Keeps an ordered list of frequency groups that callers can add to, index and enumerate, but
 * cannot remove from or replace.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    internal class FreqGroupCollection : IEnumerable<FreqGroup>
    {
        /// <summary>
        /// Starts with room for eight groups, the number each frequency table builds.
        /// </summary>
        private readonly List<FreqGroup> freqGroups = new List<FreqGroup>(8);

        /// <summary>
        /// Chains to the empty constructor, then copies the given groups in their order.
        /// </summary>
        internal FreqGroupCollection(IEnumerable<FreqGroup> freqGroupCollection) : this()
        {
            this.freqGroups.AddRange(freqGroupCollection);
        }

        internal FreqGroupCollection()
        {
        }

        public int Count
        {
            get { return this.freqGroups.Count; }
        }

        /// <summary>
        /// An index outside 0 to Count - 1 throws, as List does.
        /// </summary>
        public FreqGroup this[int index]
        {
            get { return this.freqGroups[index]; }
        }

        public IEnumerator<FreqGroup> GetEnumerator()
        {
            return this.freqGroups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Add(FreqGroup freqGroup)
        {
            this.freqGroups.Add(freqGroup);
        }
    }
}
