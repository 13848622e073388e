using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Quaneno.Util
{
    /// <summary>
    /// A dictionary that keeps its entries in the order they were added (or sorted) and tells
    /// bound views of every change.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly List<KeyValuePair<TKey, TValue>> items = new List<KeyValuePair<TKey, TValue>>();

        private readonly Dictionary<TKey, TValue> lookup = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue this[TKey key]
        {
            get { return lookup[key]; }
            set
            {
                if (lookup.ContainsKey(key))
                {
                    int index = IndexOf(key);
                    var oldItem = items[index];
                    var newItem = new KeyValuePair<TKey, TValue>(key, value);
                    items[index] = newItem;
                    lookup[key] = value;
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem, index));
                    OnPropertyChanged("Values");
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        public int Count => items.Count;

        public bool IsReadOnly => false;

        public ICollection<TKey> Keys => items.Select(item => item.Key).ToList();

        public ICollection<TValue> Values => items.Select(item => item.Value).ToList();

        public void Add(TKey key, TValue value)
        {
            lookup.Add(key, value);
            var item = new KeyValuePair<TKey, TValue>(key, value);
            items.Add(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, items.Count - 1));
            OnCountChanged();
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Remove(TKey key)
        {
            if (!lookup.Remove(key))
            {
                return false;
            }
            int index = IndexOf(key);
            var item = items[index];
            items.RemoveAt(index);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            OnCountChanged();
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return Contains(item) && Remove(item.Key);
        }

        public void Clear()
        {
            items.Clear();
            lookup.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnCountChanged();
        }

        public bool ContainsKey(TKey key)
        {
            return lookup.ContainsKey(key);
        }

        /// <summary>
        /// True when the key has an entry, as ContainsKey.
        /// </summary>
        public bool Contains(TKey key)
        {
            return lookup.ContainsKey(key);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            return lookup.TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return lookup.TryGetValue(key, out value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Orders the entries by key.
        /// </summary>
        public void Sort()
        {
            Sort(Comparer<TKey>.Default);
        }

        /// <summary>
        /// Orders the entries by key with the given comparer; entries with equal keys keep their
        /// order.
        /// </summary>
        public void Sort(IComparer<TKey> comparer)
        {
            var sorted = items.OrderBy(item => item.Key, comparer).ToList();
            items.Clear();
            items.AddRange(sorted);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged("Keys");
            OnPropertyChanged("Values");
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnCountChanged()
        {
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnPropertyChanged("Keys");
            OnPropertyChanged("Values");
        }

        private int IndexOf(TKey key)
        {
            var comparer = EqualityComparer<TKey>.Default;
            return items.FindIndex(item => comparer.Equals(item.Key, key));
        }
    }
}
