using System;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// The NY5 V5X encoder for voices with software QIO (the counterpart of NY5EncoderNoQio,
    /// chosen by NY5VoiceEncoder when the voice source has QIO enabled). How it interleaves the
    /// QIO actions and marks with the compressed frames is not part of this source, so such
    /// voices cannot be encoded here; voices without QIO go through NY5EncoderNoQio.
    /// </summary>
    internal class NY5EncoderWithQio : IDisposable
    {
        private readonly VoiceSource voiceData;

        public NY5EncoderWithQio(VoiceSource voiceSource)
        {
            this.voiceData = voiceSource;
        }

        /// <summary>
        /// Would return the length in 16-bit words and the exported V5X source, as
        /// NY5EncoderNoQio.Compress does.
        /// </summary>
        internal Tuple<int, IEncodedSource> Compress(V5xFileInfo format, AbstractNY5EncodingConfigure configure, IProgressHandler handler)
        {
            throw new NotSupportedException("The NY5 V5X encoding with QIO is not part of this library.");
        }

        public void Dispose()
        {
        }
    }
}
