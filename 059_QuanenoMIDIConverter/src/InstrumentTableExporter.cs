/*
 * Picks the chip-specific visitor and writes an instrument table to the file name given at
 * construction. Each export opens the visitor in a using block, so its formatter and output stream
 * are closed when the visit ends. Every call recreates the file.
 */
namespace Quaneno.MIDIConverter
{
    internal class InstrumentTableExporter
    {
        private InstrumentTable _instTable;
        private readonly string _outputFileName = string.Empty;

        public InstrumentTableExporter(string outputFileName)
        {
            _outputFileName = outputFileName;
        }

        public void ExportVALRATRA(InstrumentTable instTable)
        {
            _instTable = instTable;

            using (var quanenoInstVisitor = new NY7InstrumentTableVisitor(_outputFileName))
            {
                quanenoInstVisitor.VisitInstrumentTable(instTable);
            }
        }

        public void ExportNY6(InstrumentTable instTable)
        {
            _instTable = instTable;

            using (var midiInstVisitor = new NY6InstrumentTableVisitor(_outputFileName))
            {
                midiInstVisitor.VisitInstrumentTable(instTable);
            }
        }
    }
}
