/*
 * Generic IList wrapper around a private List<T>, used as the base of the event-code and state
 * collections. Most members forward directly to the list. The adding, removing, searching by item,
 * counting, sorting and enumerating members are virtual so subclasses can intercept them, while
 * IndexOf and the position-based members are not.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    class TCollection<T> : IList<T>
    {
        private readonly List<T> list = new List<T>();
        public TCollection()
        {
        }

        /// <summary>
        /// Capacity only pre-sizes the storage and Count stays 0; a negative capacity is rejected
        /// by List&lt;T&gt;.
        /// </summary>
        public TCollection(int capacity)
        {
            this.list.Capacity = capacity;
        }
        public virtual IEnumerator<T> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator goes through the virtual generic one, so an override applies
        /// to both.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public virtual void Add(T item)
        {
            this.list.Add(item);
        }

        public virtual void AddRange(IEnumerable<T> collection)
        {
            this.list.AddRange(collection);
        }

        public virtual void Clear()
        {
            this.list.Clear();
        }

        public virtual bool Contains(T item)
        {
            return this.list.Contains(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        public virtual bool Remove(T item)
        {
            return this.list.Remove(item);
        }

        public virtual int Count
        {
            get { return this.list.Count; }
        }

        /// <summary>
        /// Always reports writable through ICollection&lt;T&gt;.
        /// </summary>
        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// List&lt;T&gt;.Sort is not stable, so items that compare equal may change their relative
        /// order.
        /// </summary>
        public virtual void Sort(Comparison<T> comparison)
        {
            this.list.Sort(comparison);
        }
        #region IList<T> メンバ

        public int IndexOf(T item)
        {
            return this.list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            this.list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.list.RemoveAt(index);
        }

        /// <summary>
        /// Index must lie between 0 and Count-1; outside that range List&lt;T&gt; throws.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return this.list[index];
            }
            set
            {
                this.list[index] = value;
            }
        }

        #endregion



    }
}
