using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Audio.Midi;
namespace Quaneno.MIDIConverter.Collection {
    /// <summary>
    /// Only TELTENIX is registered; looking up another chip family through the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    internal class ToneEventConvertFunctionCollection : Dictionary<ChipFamily, AbstractToneEventConvertCollection> {
        internal ToneEventConvertFunctionCollection() {
            base[ChipFamily.TELTENIX] = new TELTENIXToneEventConvertCollection();
        }
    }
}
