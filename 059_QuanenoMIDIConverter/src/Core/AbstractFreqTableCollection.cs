/*
 * Holds an instrument table's melodic and drum frequency tables in two separate lists. Each list
 * numbers its entries from zero as they are added, and enumeration yields only the melodic tables.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Core.Files;
using Quaneno.Util;
using System.Collections.Generic;
using Quaneno.MIDIConverter.Utils;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractFreqTableCollection : IEnumerable<AbstractFreqTable>
    {
        protected abstract AbstractDrumFreqTable GetDrumFreqTable { get; }

        /// <summary>
        /// GetDrumFreqTable is read here in the base constructor, before any subclass constructor
        /// body runs, so an override must not rely on subclass state.
        /// </summary>
        protected AbstractFreqTableCollection()
        {
            DrumFreqTable = GetDrumFreqTable;
        }

        protected List<AbstractFreqTable> FreqTables { get; } = new List<AbstractFreqTable>();
        protected internal List<AbstractDrumFreqTable> DrumFreqTables { get; protected set; } = new List<AbstractDrumFreqTable>();

        public IEnumerator<AbstractFreqTable> GetEnumerator()
        {
            return FreqTables.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Add(AbstractFreqTable tab)
        {
            FreqTables.Add(tab);
            tab.Index = FreqTables.Count - 1;
        }

        internal void AddDrum(AbstractDrumFreqTable tab)
        {
            DrumFreqTables.Add(tab);
            tab.Index = DrumFreqTables.Count - 1;
        }

        internal AbstractDrumFreqTable DrumFreqTable { get; }

        internal void Clear()
        {
            // DrumFreqTable stays in place; only the two lists are emptied.
            FreqTables.Clear();
            DrumFreqTables.Clear();
        }
    }
}
