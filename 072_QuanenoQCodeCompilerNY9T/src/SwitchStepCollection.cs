/*
 * Maps integer indexes to StepSwitchPath entries. Setting through the indexer adds or replaces an
 * entry, and reading a missing index throws KeyNotFoundException.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T
{
    internal class SwitchStepCollection
    {
        private Dictionary<int, StepSwitchPath> items=new Dictionary<int, StepSwitchPath>();

        public StepSwitchPath this[int index]
        {
            get { return items[index]; }
            set { items[index]=value; }
        }

        public int Count { get { return items.Count; } }

        public IEnumerable<int> Indexes { get { return items.Keys; } }

        public IEnumerable<KeyValuePair<int, StepSwitchPath>> Values
        {
            get
            {
                // Yields lazily in dictionary order, not sorted by index. Changing the collection
                // mid-enumeration throws InvalidOperationException.
                foreach (var entry in items)
                {
                    yield return new KeyValuePair<int, StepSwitchPath>(entry.Key, entry.Value);
                }
            }
        }

        internal void Clear()
        {
            items.Clear();
        }
    }
}
