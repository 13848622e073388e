/*
 * Writes the table of used patches to instable.dat in the output directory and reports the written
 * path back to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter
{
    class Md3InstrumentTableOutputter
    {
        private readonly IPatchCollection _usedPatches;

        public Md3InstrumentTableOutputter(IPatchCollection usedPatches)
        {
            _usedPatches = usedPatches;
        }

        public void Export(string outputPath, out IEnumerable<string> exportFileNames)
        {
            exportFileNames = new List<string>();

            if (!Directory.Exists(outputPath))
            {
                try
                {
                    Directory.CreateDirectory(outputPath);
                }
                catch (Exception e)
                {
                    Console.WriteLine("The process failed: {0}", e);
                    return;
                }
            }

            var filePath = Path.Combine(outputPath, "instable.dat");

            var insTable = new InstrumentTable(_usedPatches);
            insTable.Export(filePath);
            ((List<string>)exportFileNames).Add(filePath);
        }

    }
}
