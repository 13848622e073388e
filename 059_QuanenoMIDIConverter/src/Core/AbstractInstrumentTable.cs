/*
 * Turns one patch into patch tables through the GetPatchTable hook. EnumerableCollection supplies
 * the backing list, enumeration, Clear and Count to the collection types, and PatchTableCollection
 * stores each added table's zero-based position in its Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;
using System.Speech.AudioFormat;
using Quaneno.QFile;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractInstrument<T> where T : AbstractQMidiConfig
    {
        #region constctur
        /// <summary>
        /// GetPatchTable is called from this constructor, so subclass overrides run before the
        /// subclass constructor body and must not depend on its fields. PatchTables already exists
        /// through its initializer.
        /// </summary>
        internal AbstractInstrument(AbstractInstrumentTable<T> instrumentTable, IdbFileV2Patch patch)
        {
            Name = patch.Name;
            Id = patch.Id;
            IsPercussion = patch.IsPercussion;

            if (IsPercussion)
            {
                // A percussion patch gets a single table, built from its first sub patch only.
                // First throws InvalidOperationException when SubPatches is empty.
                var patchTable = GetPatchTable(
                    instrumentTable,
                    this,
                    new PatchTypeContentPair(patch.IsPercussion, patch.SubPatches.First()));
                PatchTables.Add(patchTable);
            }
            else
            {
                // A melodic patch gets one table per sub patch, in sub-patch order, so each
                // table's Index follows that order.
                foreach (SubPatchDataBase sub in patch.SubPatches)
                {
                    AbstractPatchTable<T> patchTable = GetPatchTable(
                        instrumentTable,
                        this,
                        new PatchTypeContentPair(patch.IsPercussion, sub));
                    PatchTables.Add(patchTable);
                }
            }
        }
        #endregion

        #region private method

        protected abstract AbstractPatchTable<T> GetPatchTable(
            AbstractInstrumentTable<T> instrumentTable, AbstractInstrument<T> owner, PatchTypeContentPair patchContentPair);

        #endregion

        #region public property

        internal PatchTableCollection PatchTables { get; } = new PatchTableCollection();

        internal string Name { get; set; }

        internal bool IsPercussion { get; }

        internal int Id { get; }

        internal int Index { get; set; }

        #endregion

        internal class PatchTableCollection : EnumerableCollection<AbstractPatchTable<T>>
        {
            internal void Add(AbstractPatchTable<T> item)
            {
                InnerList.Add(item);
                item.Index = InnerList.Count - 1;
            }
        }
    }

    internal abstract class EnumerableCollection<T> : IEnumerable<T>
    {
        public IEnumerator<T> GetEnumerator()
        {
            return InnerList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Clear()
        {
            InnerList.Clear();
        }

        /// <summary>
        /// Subclasses add through this list directly so that they can set each item's Index as it
        /// is appended.
        /// </summary>
        protected List<T> InnerList = new List<T>();

        internal int Count
        {
            get
            {
                return InnerList.Count;
            }
        }
    }
}
