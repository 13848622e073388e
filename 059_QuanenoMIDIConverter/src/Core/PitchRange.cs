/*
 * Describes the pitches a sub-patch covers: a base pitch with lower and upper bounds, plus the
 * sub-patch id when one is given.
 */
using Quaneno.Core;


namespace Quaneno.MIDIConverter.Core
{
    internal class PitchRange
    {

        internal PitchRange(int subPatchId, int basePitch, int minPitch, int maxPitch)
        : this(basePitch, minPitch, maxPitch)
        {
            SubPatchId = subPatchId;
        }

        /// <summary>
        /// This constructor leaves SubPatchId at 0. Values are stored as given, with no ordering
        /// check between them.
        /// </summary>
        internal PitchRange(int basePitch, int minPitch, int maxPitch)
        {
            BasePitch = basePitch;
            MinPitch = minPitch;
            MaxPitch = maxPitch;
        }

        internal int MinPitch
        {
            get;
            private set;
        }



        internal int MaxPitch
        {
            get;
            private set;
        }

        internal int BasePitch
        {
            get;
            private set;
        }

        internal int SubPatchId
        {
            get;
            private set;
        }
    }
}
