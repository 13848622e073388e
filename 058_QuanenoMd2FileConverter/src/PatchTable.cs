/*
 * Ordered list of IdbFileV2Patch objects that serves as the IPatchCollection of used patches and
 * also implements the non-generic IList, forwarding everything to a private List. Lookup by id and
 * percussion flag is a linear scan. The non-generic members accept only IdbFileV2Patch values and
 * throw ArgumentException for anything else, including null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;

namespace Quaneno.Md2FileConverter
{
    class PatchTable : IPatchCollection, IList
    {
        private readonly List<IdbFileV2Patch> innerList = new List<IdbFileV2Patch>();

        public IEnumerator<IdbFileV2Patch> GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        /// <summary>
        /// Adds without checking for duplicates; M5XFileInfoGetter calls TryGetPatch before adding.
        /// </summary>
        public void Add(IdbFileV2Patch item)
        {
            this.innerList.Add(item);
        }

        public int IndexOf(IdbFileV2Patch item)
        {
            return this.innerList.IndexOf(item);
        }

        public void Insert(int index, IdbFileV2Patch item)
        {
            this.innerList.Insert(index, item);
        }

        public IdbFileV2Patch this[int index]
        {
            get { return this.innerList[index]; }
            set { this.innerList[index] = value; }
        }

        public void CopyTo(IdbFileV2Patch[] array, int arrayIndex)
        {
            this.innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(IdbFileV2Patch item)
        {
            return this.innerList.Remove(item);
        }

        public void CopyTo(System.Array array, int index)
        {
            ((ICollection)this.innerList).CopyTo(array, index);
        }

        public int Count
        {
            get { return this.innerList.Count; }
        }

        /// <summary>
        /// The explicit ICollection count forwards to the public Count, so both views report the
        /// same number.
        /// </summary>
        int ICollection<IdbFileV2Patch>.Count
        {
            get { return this.Count; }
        }

        /// <summary>
        /// Reports the inner List's value through IList, which for a List&lt;T&gt; is false.
        /// </summary>
        public bool IsReadOnly
        {
            get { return ((IList)this.innerList).IsReadOnly; }
        }

        public bool Contains(IdbFileV2Patch item)
        {
            return this.innerList.Contains(item);
        }

        public void Clear()
        {
            this.innerList.Clear();
        }

        public void RemoveAt(int index)
        {
            this.innerList.RemoveAt(index);
        }

        public bool ContainsItem(IdbFileV2Patch item)
        {
            return this.Contains(item);
        }

        /// <summary>
        /// True for 0 through Count-1; with three patches, 2 is valid while 3 and -1 are not.
        /// </summary>
        public bool ContainsIndex(int index)
        {
            return index >= 0 && index < this.innerList.Count;
        }

        /// <summary>
        /// Returns the first patch whose Id and IsPercussion both match, so a percussion patch and
        /// a standard patch can share an id. On a miss, outPatch is null and the result is false.
        /// </summary>
        public bool TryGetPatch(int id, bool isPercussion, out IdbFileV2Patch outPatch)
        {
            foreach (IdbFileV2Patch patch in this.innerList)
            {
                if (patch.Id == id && patch.IsPercussion == isPercussion)
                {
                    outPatch = patch;
                    return true;
                }
            }
            outPatch = null;
            return false;
        }

        #region IEnumerable メンバ

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IList メンバ

        /// <summary>
        /// Returns the index of the first occurrence of the patch, which is the new item's position
        /// only if that patch was not already in the list.
        /// </summary>
        int IList.Add(object value)
        {
            IdbFileV2Patch patch = value as IdbFileV2Patch;
            if (patch != null)
            {
                this.Add(patch);
                return this.IndexOf(patch);
            }

            throw new System.ArgumentException();
        }

        /// <summary>
        /// A value that is not a patch throws instead of returning false.
        /// </summary>
        bool IList.Contains(object value)
        {
            IdbFileV2Patch patch = value as IdbFileV2Patch;
            if (patch != null)
            {
                return this.Contains(patch);
            }

            throw new System.ArgumentException();
        }

        int IList.IndexOf(object value)
        {
            IdbFileV2Patch patch = value as IdbFileV2Patch;
            if (patch != null)
            {
                return this.IndexOf(patch);
            }

            throw new System.ArgumentException();
        }

        void IList.Insert(int index, object value)
        {
            IdbFileV2Patch patch = value as IdbFileV2Patch;
            if (patch != null)
            {
                this.Insert(index, patch);
                return;
            }

            throw new System.ArgumentException();
        }

        /// <summary>
        /// Removing a patch that is not in the list does nothing; only a non-patch value throws.
        /// </summary>
        void IList.Remove(object value)
        {
            IdbFileV2Patch patch = value as IdbFileV2Patch;
            if (patch != null)
            {
                this.Remove(patch);
                return;
            }

            throw new System.ArgumentException();
        }

        /// <summary>
        /// The setter replaces the item at that position; an index out of range is rejected by the
        /// inner List.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                IdbFileV2Patch patch = value as IdbFileV2Patch;
                if (patch != null)
                {
                    this[index] = patch;

                    return;
                }

                throw new System.ArgumentException();
            }
        }

        bool IList.IsReadOnly
        {
            get { return ((IList)this.innerList).IsReadOnly; }
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)this.innerList).IsFixedSize; }
        }

        #endregion

        #region ICollection メンバ

        /// <summary>
        /// SyncRoot and IsSynchronized come from the inner List, so locking on SyncRoot locks on
        /// that list's root object.
        /// </summary>
        object ICollection.SyncRoot
        {
            get { return ((ICollection)this.innerList).SyncRoot; }
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)this.innerList).IsSynchronized; }
        }

        #endregion
    }
}
