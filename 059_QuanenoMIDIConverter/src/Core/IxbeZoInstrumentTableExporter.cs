/*
 * Writes the IxbeZo instrument table by visiting it. config.IsFullMidi picks the full instrument
 * table visitor, and otherwise the tone-only visitor is used. Either one gets the output provider,
 * the exporter's Stream and the config.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.MIDIConverter.Core;

internal class IxbeZoInstrumentTableExporter : AbstractInstrumentTableExporter<IxbeZoQMidiConfig>
{
    internal IxbeZoInstrumentTableExporter(Stream stream) : base(stream) { }

    internal override void Export(IOutputStreamProvider outputStreamProvider, AbstractInstrumentTable<IxbeZoQMidiConfig> instTable, IxbeZoQMidiConfig config, IProgressHandler handler)
    {
        if (config.IsFullMidi)
        {
            // The using block disposes the visitor right after the visit, even when the visit
            // throws.
            using (var fullInstrumentTableVisitor = new IxbeZoInstrumentTableVisitor(outputStreamProvider, Stream, config))
                fullInstrumentTableVisitor.VisitInstrumentTable(instTable, handler);
        }
        else
        {
            using (var toneInstrumentTableVisitor = new IxbeZoToneInstrumentTableVisitor(outputStreamProvider, Stream, config))
                toneInstrumentTableVisitor.VisitInstrumentTable(instTable, handler);
        }
    }
}
