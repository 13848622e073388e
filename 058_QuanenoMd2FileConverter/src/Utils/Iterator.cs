/*
 * Walks an IList by position, holding a reference to the caller's list so later changes to it are
 * seen. The cursor starts at -1, before the first item. Current should be read only after Next or
 * First has returned true, as in while (it.Next()) use it.Current.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Utils
{
    class Iterator<T>
    {
        private IList<T> items;
        private int index = -1;
        public Iterator(IList<T> items)
        {
            this.items = items;
        }
        public bool Next()
        {
            // The index moves even when the call fails, so after Next returns false on {a, b} the
            // index is 2, and Previous brings it back to b.
            index++;
            if (index >= items.Count)
            {
                return false;
            }
            return true;
        }
        public bool Previous()
        {
            index--;
            if (index < 0)
            {
                return false;
            }
            return true;
        }
        public bool First()
        {
            if (items.Count <= 0)
            {
                return false;
            }
            index = 0;
            return true;
        }
        public T Current
        {
            get
            {
                if (index >= items.Count)
                {
                    return default(T);
                }
                return items[index];
            }
        }
        public T Peek
        {
            get
            {
                if ((items.Count > 0) && (index + 1 < items.Count))
                {
                    return items[index + 1];
                }
                return default(T);
            }
        }
        public bool IsDone
        {
            get
            {
                if (index >= items.Count || index < 0)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
