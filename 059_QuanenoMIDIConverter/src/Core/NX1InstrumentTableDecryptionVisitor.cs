/*
 * Writes the instrument table through a decryption output formatter. When the envelope stage
 * begins, it replaces the current formatter with one writing the EnvTab C file, which starts with
 * a blank line.
 */
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
    internal class NX1InstrumentTableDecryptionVisitor : NX1InstrumentTableVisitor
    {
        public NX1InstrumentTableDecryptionVisitor(Quaneno.Core.IOutputStreamProvider outputStreamProvider, Stream stream, AbstractQMidiConfig config) : base(outputStreamProvider, stream, config)
        {
        }

        protected override INX1InstrumentTableOutputFormatter InstrumentTableOutputFormatter(Stream stream, AbstractQMidiConfig config)
        {
            return new NX1InstrumentTableDecryptionOutputFormatter(stream, config);
        }

        protected override void ChangeExterneEnvelopeFileOutputTarget()
        {
            // Dispose disposes and clears the formatter that wrote the sample arrays, so envelope
            // arrays go only to the new EnvTab output.
            Dispose();
            Formatter = InstrumentTableOutputFormatter(OutputStreamProvider.Open(Quaneno.Core.IOUtils.CombineExtension("EnvTab", Quaneno.Core.FileType.C)), Config);
            Formatter.PrintNewLine(false);
        }
    }
}
