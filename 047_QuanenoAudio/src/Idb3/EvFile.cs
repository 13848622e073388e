using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// An EV1, EV2 or ENV waveform of the IDB3 index (EvFile element).
    /// </summary>
    public class EvFile
    {
        public string Name { get; set; } = string.Empty;

        public SourceFile SourceFile { get; set; }

        public List<AmplitudeNode> EnvNodes { get; set; } = new List<AmplitudeNode>();

        public AdsrSynthesize ADSR { get; set; }
    }
}
