/*
 * A list of sub-patches that reports whether any member has a head or tail sample; an empty list
 * reports false for both.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Idb2
{
    public class PatchContentCollection : List<PatchContent>
    {
        public bool HasAdPatch
        {
            get { return this.Any(patchContent => patchContent.HasAdPatch); }
        }

        public bool HasSrPatch
        {
            get { return this.Any(patchContent => patchContent.HasSrPatch); }
        }
    }
}
