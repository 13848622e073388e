/*
 * Builds an instrument table from the patches given at construction, writes it as one file through
 * the caller's stream provider, and reports that file's name back.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Outputter
{
    internal class Md2InstrumentTableOutputter
    {
        private readonly IPatchCollection _usedPatches;

        public Md2InstrumentTableOutputter(IPatchCollection usedPatches)
        {
            _usedPatches = usedPatches;
        }

        public void Export(Quaneno.Core.IOutputStreamProvider outputStreamProvider, out IEnumerable<string> exportFileNames)
        {
            exportFileNames = new List<string>();
            var instrumentTable = new InstrumentTable(_usedPatches);
            // The file name written here and the name reported on the next line must stay the
            // same.
            instrumentTable.Export(outputStreamProvider, "instable.dat");
            ((List<string>)exportFileNames).Add("instable.dat");
        }
    }
}
