/*
 * Holds a patch's base, lowest and highest pitch and, optionally, its sub-patch id. Every value
 * can be changed after construction.
 */
namespace Quaneno.MIDIConverter
{
    public class PitchRange
    {
        public PitchRange(int subPatchId, int basePitch, int minPitch, int maxPitch)
        {
            BasePitch = basePitch;
            MinPitch = minPitch;
            MaxPitch = maxPitch;
            SubPatchId = subPatchId;
        }

        /// <summary>
        /// Leaves SubPatchId at zero, the default for an int.
        /// </summary>
        public PitchRange(int basePitch, int minPitch, int maxPitch)
        {
            BasePitch = basePitch;
            MinPitch = minPitch;
            MaxPitch = maxPitch;
        }

        public int MinPitch
        {
            get;
            set;
        }

        public int MaxPitch
        {
            get;
            set;
        }

        public int BasePitch
        {
            get;
            set;
        }

        public int SubPatchId
        {
            get;
            set;
        }

    }
}
