/*
 * Caches values produced from files, keyed on a file's path and extra parameters, with the file's
 * last-write time and MD5 hash as change markers. ResourceInformation takes its snapshot when
 * constructed, reading and hashing the whole file. ResourceLog is a bounded list: Add replaces
 * entries for the same path and parameters regardless of file content, and evicts the oldest entry
 * when the limit is exceeded. Search snapshots the file again and returns that snapshot together
 * with any cached entry that matches it completely. Both list operations lock the log itself.
 */
namespace Quaneno.QTone.Core
{
    using Quaneno.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;

    public class ResourceInformation<T> 
    {
        internal ResourceInformation(string filePath, T source, params object[] parameters)
        {
            FilePath = filePath;
            LastWriteTime = File.GetLastWriteTime(filePath);

            // File.OpenRead throws if the file does not exist, so callers must check existence
            // first, as Search does.
            using (var fs = File.OpenRead(filePath))
            using (var ms5 = MD5.Create())
                // Gets the value of the MD5 hash computed from the given stream.
                Hash = string.Join("-", ms5.ComputeHash(fs).Select(item => string.Format("{0:X2}", item)));

            Source = source;
            Parameters = parameters;
        }

        internal string FilePath { get; }
        internal DateTime LastWriteTime { get; }
        internal string Hash { get; }
        public T Source { get; internal set; }
        internal object[] Parameters { get; }

        internal bool Compare(ResourceInformation<T> information, bool complete = true)
        {
            // Path and parameter count must always match; time and hash are checked only when
            // complete is true. For example, the same path and parameters with a newer write time
            // match when complete is false and fail when it is true.
            var isEquals = FilePath == information.FilePath && information.Parameters.Length == Parameters.Length && (!complete || (LastWriteTime == information.LastWriteTime && Hash == information.Hash));

            if (!isEquals)
            {
                return isEquals;
            }

            for(var i = 0; i < Parameters.Length; i++)
            {
                // Parameters are compared pairwise by position using Equals.
                if (!Parameters[i].Equals(information.Parameters[i])) return false;
            }

            return true;
        }
    }

    public class ResourceLog<T> : List<ResourceInformation<T>>
    {
        internal ResourceLog(int maxSourceRecordCount)
        {
            MaxSourceRecordCount = maxSourceRecordCount;
        }

        private int MaxSourceRecordCount { get; }

        public void Add(ResourceInformation<T> information, T source)
        {
            lock (this)
            {
                // Removes every entry for the same path and parameters, even with an older hash,
                // so at most one entry per key remains before the append.
                foreach (var item in this.Where(item => item.Compare(information, false)).ToArray())
                    Remove(item);

                information.Source = source;
                // Single-argument call, so this resolves to List.Add, not to this method.
                Add(information);
                // With a limit of 3, the fourth distinct entry evicts index 0, the earliest added.
                if (Count > MaxSourceRecordCount) RemoveAt(0);
            }
        }

        internal void Add(string filePath, T source, params object[] parameters)
        {
            Add(new ResourceInformation<T>(filePath, source, parameters), source);
        }
        
        public Tuple<ResourceInformation<T>,ResourceInformation<T>> Search(string filePath, params object[] parameters)
        {
            // A missing file yields (null, null) without hashing.
            if(!File.Exists(filePath))
            {
                return Tuple.Create<ResourceInformation<T>, ResourceInformation<T>>(null, null);
            }

            // Hashing happens outside the lock; the fresh snapshot is returned as Item1 and can
            // later be passed to Add with the loaded source.
            var information = new ResourceInformation<T>(filePath, default(T), parameters);

            lock (this)
            {
                return Tuple.Create(information, this.FirstOrDefault(item => item.Compare(information, true)));
            }
        }
    }
}
