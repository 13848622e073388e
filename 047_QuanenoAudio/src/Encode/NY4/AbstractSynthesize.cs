using System;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NY4
{
    /// <summary>
    /// Builds the NY4 word stream (frame heads, codes, forced PCM frames) of one encoding mode
    /// from the result of the frame search.
    /// </summary>
    internal abstract class AbstractSynthesize
    {
        /// <summary>
        /// Sample coding of the stream.
        /// </summary>
        internal enum BitType
        {
            Bit4,
            Bit5,
            PCM,
        }

        /// <summary>
        /// Fills source.EncodedVector; false when the stream could not be built.
        /// </summary>
        internal abstract bool Synthesize(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool bInterpolation, IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken);

        /// <summary>
        /// Writes the debugging dump of the encoder input, which is made only when the encoder is
        /// created with its dump flag. The layout of that dump is not part of this library.
        /// </summary>
        protected void OutputDumpLogFile(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool withQio, BitType bitType, IOutputStreamProvider outputStreamProvider)
        {
            throw new NotSupportedException("The NY4 encoder dump file is not part of this library.");
        }
    }
}
