/*
 * Plugs IxbeZo types into the generic instrument table: each read or call builds a fresh frequency
 * table collection, an instrument for a patch, or an exporter over the given stream, and nothing
 * is cached here.
 */
using Quaneno.Audio.Idb2;
using System.IO;

namespace Quaneno.MIDIConverter.Core;

/// <summary>
/// IxbeZo instrument table that supplies the chip's frequency collection, instrument type and
/// exporter.
/// </summary>
internal class IxbeZoInstrumentTable : AbstractInstrumentTable<IxbeZoQMidiConfig>
{
    internal IxbeZoInstrumentTable(IPatchCollection patches, IxbeZoQMidiConfig config) : base(patches, config) { }

    /// <summary>
    /// Expression-bodied, so every read creates a separate IxbeZoFreqTableCollection.
    /// </summary>
    protected override AbstractFreqTableCollection GetFreqTableCollection => new IxbeZoFreqTableCollection();

    protected override AbstractInstrument<IxbeZoQMidiConfig> GetInstrument(AbstractInstrumentTable<IxbeZoQMidiConfig> instrumentTable, IdbFileV2Patch patch) => new IxbeZoInstrument(instrumentTable, patch);

    protected override AbstractInstrumentTableExporter<IxbeZoQMidiConfig> GetInstrumentTableExporter(Stream stream) => new IxbeZoInstrumentTableExporter(stream);
}
