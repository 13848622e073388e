using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.Map
{
    /// <summary>
    /// Noise filter EQ optimizer lists per chip series; a series with no entry supports none. It
    /// starts with no entries, like the bandwidth lists.
    /// </summary>
    internal class Map_VoiceEncodingNoiseFilterEqOptimizerList : Dictionary<ChipSeries, NoiseFilterEqOptimizerType[]>
    {
        public Map_VoiceEncodingNoiseFilterEqOptimizerList()
        {
        }
    }
}
