/*
 * Exports an NY7 instrument table by walking it with a visitor. The visitor writes through the
 * output stream provider and this exporter's stream.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    class NY7InstrumentTableExporter : AbstractInstrumentTableExporter<NY7QMidiConfig>
    {

        internal NY7InstrumentTableExporter(Stream stream) : base(stream)
        {
        }

        internal override void Export(IOutputStreamProvider outputStreamProvider, AbstractInstrumentTable<NY7QMidiConfig> instTable, NY7QMidiConfig config, IProgressHandler handler)
        {
            // The using block disposes the visitor right after the visit, including when
            // VisitInstrumentTable throws.
            using (var visitor = new NY7InstrumentTableVisitor(outputStreamProvider, this.Stream, config))
            {
                visitor.VisitInstrumentTable(instTable, handler);
            }
        }
    }
}
