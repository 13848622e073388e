/*
 * Maps seven DecodeType values to decoder instances when the collection is built. SubbandAdj gets
 * no entry, so indexing with it throws KeyNotFoundException.
 */
using Quaneno.Audio.Decode.NX1.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Decode.NX1.Collection {
    /// <summary>
    /// Assigning through the indexer replaces the value for a repeated key instead of throwing.
    /// </summary>
    internal class DecodeCollection : Dictionary<DecodeType, IDecode> {
        internal DecodeCollection() {
            this[DecodeType.ADPCM] = new ADPCM_Decode();
            this[DecodeType.CELP] = new CELP_Decode();
            this[DecodeType.PCM] = new PCM_Decode();
            this[DecodeType.Subband] = new Subband_Decode();
            this[DecodeType.Subband2] = new Subband2_Decode();
            this[DecodeType.uLaw] = new ULaw_Decode();
            this[DecodeType.ADM] = new ADM_Decode();
        }
    }
}
