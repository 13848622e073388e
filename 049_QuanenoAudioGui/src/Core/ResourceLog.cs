/*
 * Caches values per file path and parameter set in a bounded list that locks on itself. Adding
 * replaces earlier matching entries and drops the oldest when over the limit. Searching returns
 * the probe it built together with the first stored match.
 */
namespace Quaneno.Audio.Gui.Core
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    internal class ResourceLog<T> : List<ResourceInformation<T>>
    {
        internal ResourceLog(int maxSourceRecordCount) { MaxSourceRecordCount = maxSourceRecordCount; }
        private int MaxSourceRecordCount { get; }
        /// <summary>
        /// Entries matching under Compare with false are removed first; then the new entry is
        /// appended with its Source set, and at most one oldest entry, at index 0, is dropped.
        /// </summary>
        internal void Add(ResourceInformation<T> information, T source)
        {
            lock (this)
            {
                foreach (var item in this.Where(item => item.Compare(information, false)).ToArray())
                    Remove(item);

                information.Source = source;
                base.Add(information);

                if (Count > MaxSourceRecordCount)
                    RemoveAt(0);
            }
        }

        /// <summary>
        /// Wraps the path, source and parameters into a ResourceInformation and passes the same
        /// source again.
        /// </summary>
        internal void Add(string filePath, T source, params object[] parameters) { Add(new ResourceInformation<T>(filePath, source, parameters), source); }

        /// <summary>
        /// Returns two default values when the file does not exist. Otherwise it returns a probe
        /// holding default(T), together with the first entry matching it under Compare with true,
        /// or default when none does.
        /// </summary>
        internal System.Tuple<ResourceInformation<T>, ResourceInformation<T>> Search(string filePath, params object[] parameters)
        {
            if (!File.Exists(filePath))
                return System.Tuple.Create<ResourceInformation<T>, ResourceInformation<T>>(default(ResourceInformation<T>), default(ResourceInformation<T>));

            ResourceInformation<T> information = new ResourceInformation<T>(filePath, default(T), parameters);

            lock (this)
                return System.Tuple.Create(information, this.FirstOrDefault(item => item.Compare(information, true)));
        }
    }
}
