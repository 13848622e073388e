using Quaneno.Audio.Idb2;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// Attack, decay, sustain and release phases as node index ranges of the synthesize envelope;
    /// a null phase is not used.
    /// </summary>
    public class AdsrSynthesize
    {
        public Range Attack { get; set; }

        public Range Decay { get; set; }

        public Range Sustain { get; set; }

        public Range Release { get; set; }
    }
}
