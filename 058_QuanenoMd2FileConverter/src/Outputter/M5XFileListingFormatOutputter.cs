/*
 * Emits a listing for one M5X file by passing each event code state, in order, to a dw-format
 * visitor that is given the source MIDI file, the patch table and the output stream.
 */
using System.IO;
using Quaneno.Md2FileConverter.Core;
using Quaneno.Md2FileConverter.Visitor;

namespace Quaneno.Md2FileConverter.Outputter
{
    internal class M5XFileListingFormatOutputter : IM5XFileOutputter
    {
        private readonly Stream outStream;
        private readonly Md2MidiFile sourceMidiFile;
        private readonly IPatchCollection patchTable;
        internal M5XFileListingFormatOutputter(Stream outStream, Md2MidiFile sourceMidiFile, IPatchCollection patchTable)
        {
            this.outStream = outStream;
            this.sourceMidiFile = sourceMidiFile;
            this.patchTable = patchTable;
        }
        public void Output(M5XFile m5XFile)
        {
            // The exporter opens and closes the stream around this call; entries that are not
            // EventCodeState are skipped.
            using (var visitor = new M5XDwFormatVisitor(sourceMidiFile, patchTable, outStream))
            {
                foreach (var eventCodeState in m5XFile.EventCodeStates)
                {
                    (eventCodeState as EventCodeState)?.Accept(visitor);
                }
            }
        }
    }
}
