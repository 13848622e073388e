/*
 * Holds the general and percussion instrument collections, both created empty and fixed for the
 * object's life.
 */
namespace Quaneno.Audio.Idb2
{
    public class IdbFileV2Format
    {
        public IdbFileV2Format()
        {
            GeneralPatches = new Instruments();
            PercussionPatches = new Instruments();
        }

        public Instruments GeneralPatches { get; private set; }

        public Instruments PercussionPatches { get; private set; }
    }
}
