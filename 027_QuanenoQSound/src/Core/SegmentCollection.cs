/*
 * Named List<int> for a file's segment values, with an empty constructor and one that copies a
 * given sequence.
 */
using System.Collections.Generic;

namespace Quaneno.QSound.Core
{
    class SegmentCollection : List<int>
    {
        public SegmentCollection()
        {
        }

        public SegmentCollection(IEnumerable<int> collection) : base(collection)
        {
        }
    }
}
