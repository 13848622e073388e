/*
 * Couples a patch's content with a percussion flag so both travel together, for example into
 * FreqTable's constructor.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter
{
    internal class PatchTypeContentPair
    {
        public bool IsPercussion;
        public PatchContent PatchContent;

        public PatchTypeContentPair(bool isPercussion, PatchContent patchContent)
        {
            IsPercussion = isPercussion;
            PatchContent = patchContent;
        }
    }
}
