/*
 * Base class for envelope exporters. It wraps an IPrintData writer and forwards separators,
 * comments and codes to it, while keeping a running RomSize byte count. Subclasses implement
 * ExportEnvelope and emit through PrintCode, so the count grows as they write. Dispose hands
 * disposal on to the writer.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    abstract class AbstractEnvelopeDataPrint : System.IDisposable
    {
        internal abstract void ExportEnvelope(int sustain, int adCount, int sustainCount,
                            int initialValue, List<EnvelopeData> envData);

        protected IPrintData Writer { get; }

        protected AbstractEnvelopeDataPrint(IPrintData writer)
        {
            Writer = writer;
        }

        public int RomSize { get; private set; }

        public void Dispose() => Writer?.Dispose();

        internal virtual void PrintSeparator()
        {
            Writer.PrintSeparator();
        }

        internal virtual void PrintComment(string comments)
        {
            Writer.PrintComment(comments, false);
        }

        internal virtual void PrintCode(params ushort[] codes)
        {
            Writer.PrintCode(codes);
            foreach (var code in codes)
            {
                // Each ushort code counts as two bytes, so PrintCode(0x1234, 0x5678) adds 4 to
                // RomSize. The byte overload below adds one per code.
                RomSize += 2;
            }
        }

        internal virtual void PrintCode(params byte[] codes)
        {
            Writer.PrintCode(codes);
            foreach (var code in codes)
            {
                RomSize += 1;
            }
        }
    }
}
