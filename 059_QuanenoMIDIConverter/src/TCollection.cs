/*
 * Wraps a private List<T> behind ICollection<T> and IList<T>, with the collection members made
 * virtual so a subclass can intercept them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter
{
    public class TCollection<T> : ICollection<T>, IList<T>
    {
        List<T> list = new List<T>();

        public TCollection() { }
        /// <summary>
        /// Presizes the list; a negative capacity makes List throw ArgumentOutOfRangeException.
        /// </summary>
        public TCollection(int capacity) { list.Capacity = capacity; }

        public virtual IEnumerator<T> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public virtual void Add(T item) { list.Add(item); }
        public virtual void AddRange(IEnumerable<T> collection) { list.AddRange(collection); }
        public virtual void Clear() { list.Clear(); }
        public virtual bool Contains(T item) { return list.Contains(item); }
        public virtual void CopyTo(T[] array, int arrayIndex) { list.CopyTo(array, arrayIndex); }
        public virtual bool Remove(T item) { return list.Remove(item); }

        public virtual int Count { get { return list.Count; } }

        /// <summary>
        /// Explicitly implemented and always false.
        /// </summary>
        bool ICollection<T>.IsReadOnly { get { return false; } }

        public virtual void Sort(System.Comparison<T> comparison) { list.Sort(comparison); }

        #region IList<T> Members

        /// <summary>
        /// IndexOf, Insert, RemoveAt and the indexer are not virtual, so changes made through them
        /// bypass any overridden Add, Remove or Clear.
        /// </summary>
        public int IndexOf(T item) { return list.IndexOf(item); }

        public void Insert(int index, T item) { list.Insert(index, item); }

        public void RemoveAt(int index) { list.RemoveAt(index); }

        public T this[int index] { get { return list[index]; } set { list[index] = value; } }

        public override string ToString() { return base.ToString(); }

        #endregion
    }
}
