/*
 * Dictionary of cue points keyed by int; Conatins tests the SampleOffset of each stored value, not
 * the keys, and scans every entry.
 */
using System.Collections.Generic;
using Quaneno.Audio.WSK.Chunk;
using System.Linq;

namespace Quaneno.Audio.WSK.Collection
{
    public class CuePointCollection : Dictionary<int, CuePoint>
    {
        public bool Conatins(int offset)
        {
            return this.Keys.Any(key => this[key].SampleOffset == offset);
        }
    }
}
