/*
 * Exports an instrument table by choosing one visitor from the config and letting it walk the
 * whole table. The using block disposes the visitor when the walk ends, even if it throws.
 */
using System.IO;
using Quaneno.Core;
namespace Quaneno.MIDIConverter.Core
{
    internal class NX1InstrumentTableExporter : AbstractInstrumentTableExporter<NX1QMidiConfig>
    {
        internal NX1InstrumentTableExporter(Stream stream) :
            base(stream)
        {

        }

        internal override void Export(IOutputStreamProvider outputStreamProvider, AbstractInstrumentTable<NX1QMidiConfig> instTable, NX1QMidiConfig config, IProgressHandler handler)
        {
            // IsSPIFlash is checked first, and when it is set IsEncrypt is not read. Otherwise
            // IsEncrypt true selects the base visitor and false selects the decryption visitor.
            using (NX1InstrumentTableVisitor visitor = config.IsSPIFlash ? new NX1InstrumentTableSPIFlashVisitor(outputStreamProvider, Stream, config)
                : config.IsEncrypt ? new NX1InstrumentTableVisitor(outputStreamProvider, Stream, config)
                : new NX1InstrumentTableDecryptionVisitor(outputStreamProvider, Stream, config))
            {
                visitor.VisitInstrumentTable(instTable, handler);
            }
        }
    }


}
