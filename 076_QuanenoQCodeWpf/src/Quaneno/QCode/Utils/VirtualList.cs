/*
 * Abstract IList<T> that forwards every member to a protected List<T>, for subclasses that want
 * list behavior while changing only some operations. Every member is virtual, so a subclass can
 * override, for example, Add to check or track items and still call base to store them. The class
 * declares no abstract members.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.QCode.Utils
{
    abstract class VirtualList<T> : IList<T>
    {
        /// <summary>
        /// The list is created once per instance and never replaced; subclasses can read or change
        /// it directly, bypassing the virtual members.
        /// </summary>
        protected readonly List<T> InnerList = new List<T>();

        #region IEnumerable<T> Members

        public virtual IEnumerator<T> GetEnumerator()
        {
            return InnerList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Goes through the virtual generic method, so an override of it also covers non-generic
        /// enumeration.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollection<T> Members

        public virtual void Add(T item)
        {
            InnerList.Add(item);
        }

        public virtual void Clear()
        {
            InnerList.Clear();
        }

        public virtual bool Contains(T item)
        {
            return InnerList.Contains(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            InnerList.CopyTo(array, arrayIndex);
        }

        public virtual bool Remove(T item)
        {
            return InnerList.Remove(item);
        }

        public virtual int Count
        {
            get { return InnerList.Count; }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }
        #endregion

        #region IList<T> Members

        public virtual int IndexOf(T item)
        {
            return InnerList.IndexOf(item);
        }

        /// <summary>
        /// As with List&lt;T&gt;, an index equal to Count appends, and one beyond it throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual void Insert(int index, T item)
        {
            InnerList.Insert(index, item);
        }

        public virtual void RemoveAt(int index)
        {
            InnerList.RemoveAt(index);
        }

        /// <summary>
        /// Out-of-range indexes throw ArgumentOutOfRangeException from the inner list on both get
        /// and set.
        /// </summary>
        public virtual T this[int index]
        {
            get { return InnerList[index]; }
            set { InnerList[index] = value; }
        }
        #endregion
    }
}
