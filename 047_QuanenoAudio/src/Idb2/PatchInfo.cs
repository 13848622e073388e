/*
 * Plain data records for a patch: a PatchInfo holds its bank, number, name and percussion flag
 * plus a list of SubPatchInfo entries, each with its own wave bytes, loop points, pitch limits and
 * an EnvelopeInfo.
 */
using System.Collections.Generic;

namespace Quaneno.Audio.Idb2
{
    internal class PatchInfo
    {
        public int Bank, PatchNumber;
        public string PatchName;
        public bool IsPercussion;

        public List<SubPatchInfo> SubPatchInfo;

        public PatchInfo()
        {
            SubPatchInfo = new List<SubPatchInfo>();
        }
    }

    internal class SubPatchInfo
    {
        public string SubPatchName;
        public bool HasLoopPlay;
        public int StartLoop, EndLoop;
        public int SampleRate;
        public long WaveLength;
        public int BasePitch, Rootkey;
        public int MinPitch = Constants.NY7MinPitch, MaxPitch = Constants.NY7MaxPitch;
        public bool ShortTimber = true;
        public List<byte> WaveData;
        public EnvelopeInfo EnvelopeInfo;
        public double InitialVolume = 1.0;

        public SubPatchInfo()
        {
            WaveData = new List<byte>();
            this.EnvelopeInfo = new EnvelopeInfo();
        }
    }

    internal class EnvelopeInfo
    {
        public double Attack = 0.0, Decay = 0.0, Sustain = 1.0, Release = 0.0;
        /// <summary>
        /// MemberwiseClone copies all four double fields, so the copy shares no state with the
        /// original; the result is typed object and needs a cast back.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
