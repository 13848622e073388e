/*
 * Orders replace items by descending Offset, so sorting with it puts the item nearest the end of
 * the document first.
 */
using System.Collections.Generic;

namespace Mp3Like.Domain.Qcode.Project.ExportQcData
{
    internal class ComplexReplaceItemComparer : IComparer<IComplexReplaceItem>
    {
        public int Compare(IComplexReplaceItem x,IComplexReplaceItem y)
        {
            // The comparison is reversed: a smaller offset ranks after a larger one, and equal
            // offsets compare as 0.
            if (x.Offset < y.Offset)
            {
                return 1;
            }
            if (x.Offset == y.Offset)
            {
                return 0;
            }
            return -1;
        }
    }
}
