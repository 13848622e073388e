/*
 * Cue points keyed by int. Conatins scans the values for a matching SampleOffset, not the keys.
 */
using Quaneno.QSound.WSK.Chunk;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSound.WSK.Collection;

public class CuePointCollection : Dictionary<int, CuePoint> {
    public bool Conatins(int offset) {
        return this.Keys.Any(key => this[key].SampleOffset == offset);
    }
}
