/*
 * Holds segments paired with the name of the memory they belong to. Enumeration follows insertion
 * order until Sort reorders the list with the largest segment first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quaneno.Assembly.Linker.Core.Segments;

namespace Quaneno.Assembly.Linker.Core.Mem
{
    internal class SegList : IEnumerable<SegList.SegMem>
    {
        private readonly List<SegMem> list = new List<SegMem>();

        public IEnumerator<SegMem> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(string mem, ISegmentImp seg)
        {
            list.Add(new SegMem { MemName = mem, Seg = seg });
        }

        public void Sort()
        {
            list.Sort(new BigFirstComparer());
        }

        public struct SegMem
        {
            public String MemName;
            public ISegmentImp Seg;

            public override string ToString()
            {
                return string.Format("{0}.{1}", MemName, Seg);
            }
        }

        private class BigFirstComparer : IComparer<SegMem>
        {
            public int Compare(SegMem x, SegMem y)
            {
                int s1 = x.Seg.GetSize();
                // Subtracting x's size from y's gives a negative result when x is larger, which
                // puts bigger segments first; sizes 40 and 10 give -30. List.Sort is unstable, so
                // segments of equal size may swap.
                return y.Seg.GetSize() - s1;
            }
        }

    }
}
