/*
 * Writes the table through a raw-data formatter into the one starting stream. It declares no
 * header file, and its resource-file hook does nothing, so samples and envelopes stay in the same
 * stream. A header record carrying both table addresses and the version precedes the instrument
 * table.
 */
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
    internal class NX1InstrumentTableSPIFlashVisitor : NX1InstrumentTableVisitor
    {
        public NX1InstrumentTableSPIFlashVisitor(Quaneno.Core.IOutputStreamProvider outputStreamProvider, Stream stream, AbstractQMidiConfig config) : base(outputStreamProvider, stream, config)
        {
        }

        protected override INX1InstrumentTableOutputFormatter InstrumentTableOutputFormatter(Stream stream, AbstractQMidiConfig config)
        {
            return new NX1InstrumentTableRawDataOutputFormatter(stream, config);
        }

        protected override void DeclareExternVariable(AbstractInstrumentTable<NX1QMidiConfig> instTable)
        {
        }

        /// <summary>
        /// On the first pass both addresses arrive as 0, and the caller keeps the table-array
        /// address returned here.
        /// </summary>
        protected override long VisitInstrumentTableUnknownAddress(AbstractInstrumentTable<NX1QMidiConfig> instTable, long timbreTableArrayAddress, long timbreIndexArrayAddress, byte version)
        {
            Formatter.PrintHeader(timbreTableArrayAddress, timbreIndexArrayAddress, version);
            return InstrumentTable(instTable);
        }

        protected override void VisitInstrumentTableConcreteAddress(AbstractInstrumentTable<NX1QMidiConfig> instTable, long timbreTableArrayAddress, long timbreIndexArrayAddress, byte version)
        {
            // Reprints the header and tables with the addresses worked out by the first pass and
            // drops the returned address.
            VisitInstrumentTableUnknownAddress(instTable, timbreTableArrayAddress, timbreIndexArrayAddress, version);
        }

        protected override void ChangeExternResourceFileOutputTarget()
        {
        }
    }
}
