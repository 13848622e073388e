/*
 * Provides a bounded first-in first-out cache of values by string key, locking on itself for every
 * search and insert so several threads can use it at once.
 */
namespace Quaneno.Audio.Gui.Core
{
    using System.Collections.Generic;
    using System.Linq;

    internal class RecordInformation<T>
    {
        internal RecordInformation(string key, T source) { Key = key; Source = source; }
        internal string Key { get; }
        internal T Source { get;}
        internal bool Compare(string key) { return Key == key; }
    }

    internal class RecordLog<T> : Queue<RecordInformation<T>>
    {
        internal RecordLog(int maxRecordCount) { MaxRecordCount = maxRecordCount; }
        private int MaxRecordCount { get; }

        /// <summary>
        /// Returns the oldest record with a matching key, or default(T) when none matches.
        /// </summary>
        internal T Search(string key)
        {
            RecordInformation<T> information;

            lock (this)
                information = this.FirstOrDefault(item => item.Compare(key));

            return information == null ? default(T) : information.Source;
        }

        /// <summary>
        /// Appends without removing an entry with the same key, so duplicates can coexist. When the
        /// count exceeds MaxRecordCount, the oldest record is dropped; with a limit of 2, adding a
        /// third record evicts the first.
        /// </summary>
        internal void Enqueue(string key, T source)
        {
            lock (this)
            {
                base.Enqueue(new RecordInformation<T>(key, source));

                if (Count > MaxRecordCount)
                    Dequeue();
            }
        }
    }
}
