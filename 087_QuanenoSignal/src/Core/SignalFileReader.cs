/*
 * Concrete signal reader that passes a file name, or a stream and configure, to
 * AbsSignalFileReader; its Init adds nothing.
 */
namespace Quaneno.Signal.Core
{
    internal class SignalFileReader : AbsSignalFileReader
    {
        public SignalFileReader(string fileName)
            : base(fileName)
        {
        }

        public SignalFileReader(System.IO.Stream inStream, SignalReadConfigure configure)
            : base(inStream, configure)
        {
        }

        protected override void Init()
        {
        }
    }
}
