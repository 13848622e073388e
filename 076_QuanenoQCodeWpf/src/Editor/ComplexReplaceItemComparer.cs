/*
 * Orders replace items by descending document offset, so sorting puts the highest offset first;
 * equal offsets compare as equal.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Editor
{
    class ComplexReplaceItemComparer : IComparer<IComplexReplaceItem>
    {
        public int Compare(IComplexReplaceItem x, IComplexReplaceItem y)
        {
            if (x.Offset == y.Offset) return 0;
            else if (x.Offset > y.Offset) return -1;
            else return 1;
        }
    }
}
