/*
 * Keeps an ordered list of positive integers with no duplicates, as far as the adding members go.
 * Add, Insert and the indexer setter pass each value through Validate and silently drop it when it
 * is rejected. Lookup, removal and enumeration go straight to the inner List<int>. The sequence
 * constructor uses AddRange, so it takes its input without that check.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    public class ConvertTrackCollection
    {
        #region Fields

        private List<int> innerList = new List<int>();

        #endregion

        #region Constructors

        public ConvertTrackCollection()
        {
        }

        public ConvertTrackCollection(IEnumerable<Int32> collection)
        {
            innerList.AddRange(collection);
        }

        #endregion

        #region Collection Members

        public IEnumerator<Int32> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        public void Add(Int32 item)
        {
            // A rejected value is ignored with no exception and no result; for a list {3, 5},
            // Add(5) and Add(0) leave it unchanged, while Add(7) appends.
            if (this.Validate(item))
            {
                innerList.Add(item);
            }
        }

        public void Clear()
        {
            innerList.Clear();
        }

        public bool Contains(Int32 item)
        {
            return innerList.Contains(item);
        }

        public void CopyTo(Int32[] array, Int32 arrayIndex)
        {
            List<int> innerArray = new List<int>();
            foreach (int item in array)
            {
                if (this.Validate(item))
                {
                    innerArray.Add(item);
                }
            }
            // The items are copied into the caller's array starting at arrayIndex.
            innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(Int32 item)
        {
            return innerList.Remove(item);
        }

        public Int32 Count
        {
            get { return innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(Int32 item)
        {
            return innerList.IndexOf(item);
        }

        public void Insert(int index, Int32 item)
        {
            if (this.Validate(item))
            {
                innerList.Insert(index, item);
            }
        }

        public void RemoveAt(int index)
        {
            innerList.RemoveAt(index);
        }

        public Int32 this[int index]
        {
            get { return innerList[index]; }
            set 
            {
                // A value already held anywhere, including at this same index, is dropped, so the
                // slot keeps its old value.
                if (this.Validate(value))
                {
                    this.innerList[index] = value;
                }
            }
        }

        private bool Validate(int value)
        {
            // Contains scans the whole list, so each validated insert costs time linear in Count.
            if (innerList.Contains(value) || value <= 0)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
