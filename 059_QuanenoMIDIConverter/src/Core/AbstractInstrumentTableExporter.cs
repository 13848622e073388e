/*
 * Base for writers that turn an instrument table of one configuration type into output. The stream
 * is fixed at construction, and Export also receives an output stream provider and a progress
 * handler.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractInstrumentTableExporter<T> where T : AbstractQMidiConfig
    {
        protected Stream Stream
        {
            get;
            private set;
        }

        internal AbstractInstrumentTableExporter(Stream stream)
        {
            this.Stream = stream;
        }

        internal abstract void Export(IOutputStreamProvider outputStreamProvider, AbstractInstrumentTable<T> instTable, T config, IProgressHandler handler);
    }
}
