/*
 * Shared base for the current-format vix and vdx readers: it exposes the ISignalFile that a
 * subclass's Init builds and assigns.
 */
using System.IO;
using Quaneno.Core;

namespace Quaneno.Signal.Core
{
    internal abstract class AbsSignalFileReader : QuanenoRiffFileReader
    {
        protected AbsSignalFileReader(string fileName)
            : base(fileName)
        {
        }

        /// <summary>
        /// Only this stream constructor passes a configuration setting, configure.ReleaseStream, to
        /// the base; the file-name constructor takes no configuration.
        /// </summary>
        protected AbsSignalFileReader(
            Stream inStream,
            SignalReadConfigure configure)
            : base(inStream, configure.ReleaseStream)
        {
        }

        protected internal ISignalFile File { get; protected set; }
    }
}
