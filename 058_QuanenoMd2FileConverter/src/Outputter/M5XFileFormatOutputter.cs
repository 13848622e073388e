/*
 * Passes an M5X file's event code states, in order, to a visitor that emits the M5X format through
 * the renamed output provider and the shared patch table.
 */
namespace Quaneno.Md2FileConverter.Outputter
{
    internal class M5XFileFormatOutputter : IM5XFileOutputter
    {
        private readonly ChangeNameOutputStreamProvider _outputStreamProvider;
        private readonly IPatchCollection patchTable;
        internal M5XFileFormatOutputter(ChangeNameOutputStreamProvider outputStreamProvider, IPatchCollection patchTable)
        {
            this.patchTable = patchTable;
            _outputStreamProvider = outputStreamProvider;
        }

        public void Output(M5XFile m5XFile)
        {
            using ( var visitor = new Visitor.M5XFormatVisitor(patchTable, _outputStreamProvider))
            {
                // States that are not EventCodeState are skipped, and the visitor is disposed
                // after all states have been visited.
                foreach (var eventCodeState in m5XFile.EventCodeStates)
                {
                    (eventCodeState as EventCodeState)?.Accept(visitor);
                }
            }
        }
    }
}
