/*
 * String-keyed collection of model elements with dictionary-style members. Enumeration yields key
 * and value pairs, and lookups, adds and removals all go by key string.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler
{
    internal interface IQCodeElementCollection<T> : IEnumerable<KeyValuePair<string, T>>
    {
        int Count { get; }
        ICollection<T> Values { get; }
        T this[string key] { get; set; }
        void Add(string key, T value);
        void Clear();
        bool ContainsKey(string key);
        bool Remove(string key);
        bool TryGetValue(string key, out T value);
    }
}
