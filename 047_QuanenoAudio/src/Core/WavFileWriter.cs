using System;
using System.IO;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Writes a raw audio source as a 16-bit PCM wave file when closed, and closes the stream.
    /// </summary>
    internal class WavFileWriter : IDisposable
    {
        private readonly Stream _stream;

        private readonly AbstractRawAudioSource _source;

        internal WavFileWriter(Stream stream, AbstractRawAudioSource source)
        {
            _stream = stream;
            _source = source;
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (_stream.CanWrite)
            {
                _source.WriteWave(_stream);
                _stream.Close();
            }
        }
    }
}
