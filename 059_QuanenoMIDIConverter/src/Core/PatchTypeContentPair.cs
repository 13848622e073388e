/*
 * Ties a patch's content to whether it belongs to percussion, so the frequency and file tables
 * built from it can read both from one object.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{

    internal class PatchTypeContentPair
    {

        internal PatchTypeContentPair(bool isPercussion, SubPatchDataBase patchContent)
        {
            IsPercussion = isPercussion;
            PatchContent = patchContent;
        }

        internal bool IsPercussion
        {
            get;
            private set;
        }

        internal SubPatchDataBase PatchContent
        {
            get;
            private set;
        }

    }
}
