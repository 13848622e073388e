using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// A sub-patch of the IDB3 index (SubPatch element): one source wave over a pitch range with
    /// its envelopes. Pitches are kept as the text of the XML attributes.
    /// </summary>
    public class SubPatch
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// "HeadOnly", "Head+Tail" or "TailOnly".
        /// </summary>
        public string SynthesizeMode { get; set; } = string.Empty;

        /// <summary>
        /// Length of the synthesized wave in milliseconds; written only when above zero.
        /// </summary>
        public double SynthesizedWavTime { get; set; }

        public string BasePitch { get; set; } = string.Empty;

        public string MinPitch { get; set; } = string.Empty;

        public string MaxPitch { get; set; } = string.Empty;

        /// <summary>
        /// Name of the source wave file in the package.
        /// </summary>
        public string SourceFile { get; set; }

        /// <summary>
        /// Name of the ENV file of the sub-patch; empty when there is none.
        /// </summary>
        public string EnvFile { get; set; } = string.Empty;

        public EncodingFactor EncodingMode { get; set; } = new EncodingFactor();

        public Range LoopRange { get; set; }

        public List<AmplitudeNode> SourceNodes { get; set; } = new List<AmplitudeNode>();

        public List<AmplitudeNode> SynthesizeNodes { get; set; } = new List<AmplitudeNode>();

        public AdsrSynthesize ADSR { get; set; } = new AdsrSynthesize();

        public VibratoConfig Vibrato { get; set; } = new VibratoConfig();
    }
}
