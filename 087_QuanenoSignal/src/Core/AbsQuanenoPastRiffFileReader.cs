/*
 * Shared base for the older-format readers: it passes a file path or stream, together with the
 * read configuration, to the past RIFF reader. It holds the ISignalFile that each subclass's Init
 * builds.
 */
using System.IO;

namespace Quaneno.Signal.Core
{
    internal abstract class AbsQuanenoPastRiffFileReader : QuanenoPastRiffFileReader
    {
        protected internal ISignalFile File { get; protected set; }

        protected AbsQuanenoPastRiffFileReader(
            string filePath,
            SignalReadConfigure configure) : base(filePath, configure)
        {
        }

        protected AbsQuanenoPastRiffFileReader(
            Stream inStream,
            SignalReadConfigure configure) : base(inStream, configure)
        {
        }
    }
}
