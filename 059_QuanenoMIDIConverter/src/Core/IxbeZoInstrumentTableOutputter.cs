using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core;

/// <summary>
/// Builds the IxbeZo instrument table from the patches actually used.
/// </summary>
internal class IxbeZoInstrumentTableOutputter : AbstractInstrumentTableOutputter<IxbeZoQMidiConfig>
{
    internal IxbeZoInstrumentTableOutputter(IPatchCollection usedPatches, IConvertedMidiInfo midiInfo, IxbeZoQMidiConfig config)
        : base(usedPatches, midiInfo, config) { }

    protected override AbstractInstrumentTable<IxbeZoQMidiConfig> GetInstrumentTable(IPatchCollection patches, IxbeZoQMidiConfig config) => new IxbeZoInstrumentTable(patches, config);
}
