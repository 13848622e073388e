/*
 * Immutable pairing of an integer index with a Patch, stored as a KeyValuePair and exposed
 * read-only through Index and Patch.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    class IndexPatchPair
    {
        private KeyValuePair<int, Patch> indexPatchPair;

        internal IndexPatchPair(int index, Patch patch)
        {
            this.indexPatchPair = new KeyValuePair<int, Patch>(index, patch);
        }
        internal int Index
        {
            get
            {
                return this.indexPatchPair.Key;
            }
        }
        internal Patch Patch
        {
            get
            {
                return this.indexPatchPair.Value;
            }
        }
    }
}
