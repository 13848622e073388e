using System;
using System.IO;

namespace Quaneno.Assembly.Asm.Configs
{
    /// <summary>
    /// Hands out the streams of one IAsmConfig.OpenStream() call, which is made on first use. The
    /// caller disposes each stream it takes; Dispose closes any left over.
    /// </summary>
    internal class AsmStreamProvider : IAsmStreamProvider, IDisposable
    {
        private readonly IAsmConfig _config;
        private IAsmStream _streams;

        public AsmStreamProvider(IAsmConfig config)
        {
            _config = config;
        }

        private IAsmStream Streams
        {
            get { return _streams ?? (_streams = _config.OpenStream()); }
        }

        public Stream OpenInputStream()
        {
            return Streams.InputStream;
        }

        public Stream OpenListOutputStream()
        {
            return Streams.ListStream;
        }

        public Stream OpenObjectOutputStream()
        {
            return Streams.OutputStream;
        }

        public Stream OpenRomUsageOutputStream()
        {
            return Streams.RomUsageStream;
        }

        public void Dispose()
        {
            if (_streams != null)
            {
                _streams.Dispose();
                _streams = null;
            }
        }
    }

    /// <summary>
    /// Opens included files from the file system.
    /// </summary>
    internal class FileInputStreamProvider : IInputStreamProvider
    {
        public Stream Open(string filename)
        {
            return new FileStream(filename, FileMode.Open, FileAccess.Read);
        }

        public bool CheckFileExist(string filename)
        {
            return File.Exists(filename);
        }
    }
}
