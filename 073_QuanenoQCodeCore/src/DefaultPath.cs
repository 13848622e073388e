/*
 * Keeps a named, ordered list of path items that callers can add to, remove from, index and
 * enumerate. Items and GetEnumerator hand out the live list itself, so changes made through them
 * change the path.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Quaneno.QCode.Core
{
    /// <summary>
    /// Represents a single path.  It holds a list of IPathItems, everything else is just flare
    /// </summary>
    public class DefaultPath : IPath
    {
        public virtual string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public int ItemCount
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Insertion order is kept, and duplicates or nulls are not rejected.
        /// </summary>
        protected List<IPathItem> items = new List<IPathItem>();
        protected string name = string.Empty;
                
        public DefaultPath()
        { }
        public DefaultPath(string name)
        {
            this.name = name;
        }
        public DefaultPath(string name, IEnumerable<IPathItem> items)
            : this(name)
        {
            this.items.AddRange(items);
        }

        public void AddItem(IPathItem item)
        {
            items.Add(item);
        }
        public bool RemoveItem(IPathItem item)
        {
            // Removes only the first equal item and returns false when none matched.
            return items.Remove(item);
        }
        public IPathItem GetItem(int index)
        {
            // Throws ArgumentOutOfRangeException for an index below zero or at or past ItemCount.
            return items[index];
        }

        public IEnumerable GetEnumerator()
        {
            return items;
        }
        
        public int RemoveAll(Predicate<IPathItem> match)
        {
            // Returns how many matching items were removed.
            return this.items.RemoveAll(match);
        }
        public void RemoveAll()
        {
            this.items.Clear();
        }

        public List<IPathItem> Items
        {
            get { return this.items; }
        }
        public override string ToString()
        {
            // A null Name formats as an empty string.
            return string.Format("{0}", this.Name);
        }
    }
}
