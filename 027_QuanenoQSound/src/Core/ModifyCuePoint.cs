/*
 * Records a cue point together with its sample offset before a change and its new offset, so
 * callers can see both values.
 */
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Core
{
    class ModifyCuePoint
    {
        public ModifyCuePoint(WaveCuePoint cue)
        {
            Cue = cue;
            OldValue = cue.SampleOffset;
        }
        public ModifyCuePoint(WaveCuePoint cue, int newValue) : this(cue)
        {
            this.NewValue = newValue;
        }
        public WaveCuePoint Cue { get; set; }

        public int OldValue { get; set; }

        public int NewValue { get; set; }
    }
}
