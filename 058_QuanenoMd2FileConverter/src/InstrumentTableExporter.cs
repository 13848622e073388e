/*
 * Writes an instrument table to the given output name. Each Export call opens a new visitor on
 * that name and walks the table with it. The using block disposes the visitor when the walk ends,
 * including when it throws.
 */
using Quaneno.Core;


namespace Quaneno.Md2FileConverter
{
    internal class InstrumentTableExporter
    {
        private readonly IOutputStreamProvider _outputStreamProvider;

        private readonly string _fileName;

        public InstrumentTableExporter(IOutputStreamProvider outputStreamProvider, string fileName)
        {
            _outputStreamProvider = outputStreamProvider;
            _fileName = fileName;
        }

        public void Export(InstrumentTable instTable)
        {
            using (var visitor = new InstrumentTableVisitor(this._outputStreamProvider, _fileName))
            {
                visitor.VisitInstrumentTable(instTable);
            }

        }
    }

    
}
