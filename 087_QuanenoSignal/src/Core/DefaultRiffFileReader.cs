/*
 * Fallback past-format reader for RIFF files of no known signal type. It flags itself as a default
 * file, parses no chunks into a signal file, and reports whatever format id the header carries.
 */
using System.IO;

namespace Quaneno.Signal.Core
{
    /// <summary>
    /// default riff file reader
    /// </summary>
    internal class DefaultRiffFileReader : QuanenoPastRiffFileReader
    {
        public DefaultRiffFileReader(string filePath, SignalReadConfigure configure) : base(filePath, configure)
        {
        }

        public DefaultRiffFileReader(Stream inStream, SignalReadConfigure configure) : base(inStream, configure)
        {
        }

        protected override void Initialization()
        {
            isDefaultRiffFile = true;
        }

        protected override void Init()
        {
        }

        public override string FormatId => Header.FormatId;
    }
}
