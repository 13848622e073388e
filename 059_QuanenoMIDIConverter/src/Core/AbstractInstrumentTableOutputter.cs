/*
 * Writes the instrument table of a conversion to a file named "instable.dat" through a stream
 * provider. The constructor stores the used patches and config and writes the converted MIDI info
 * into that config. Export asks the subclass for a concrete table, streams it out, and reports the
 * file name.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    abstract class AbstractInstrumentTableOutputter<T> where T : AbstractQMidiConfig
    {
        protected IPatchCollection UsedPatches { get; }
        protected T Config { get; }

        protected AbstractInstrumentTableOutputter(IPatchCollection usedPatches, IConvertedMidiInfo midiInfo, T config)
        {
            this.UsedPatches = usedPatches;
            this.Config = config;
            // The config object passed in is changed here, so anyone else holding that config sees
            // the new ConvertedMidiInfo.
            this.Config.ConvertedMidiInfo = midiInfo;
        }

        internal virtual void Export(IOutputStreamProvider outputStreamProvider, out List<string> exportFileNames, IProgressHandler handler)
        {
            exportFileNames = new List<string>();

            string fileName = Path.Combine("instable.dat");
            // Building the table reorders UsedPatches in place, as AbstractInstrumentTable's
            // constructor does.
            AbstractInstrumentTable<T> instrumentTable = this.GetInstrumentTable(this.UsedPatches, this.Config);
            // The using block disposes the stream even if export throws. The file name is added
            // only after the export has completed.
            using (Stream stream = outputStreamProvider.Open(fileName))
                    instrumentTable.Export(outputStreamProvider, stream, handler);
            exportFileNames.Add(fileName);
        }

        protected abstract AbstractInstrumentTable<T> GetInstrumentTable(IPatchCollection patches, T config);
    }
}
