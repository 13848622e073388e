using System;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NY4
{
    /// <summary>
    /// One NY4 encoding mode (4-bit ADPCM, 5-bit ADPCM or PCM): the search that ranks the frames by
    /// their error (SortedEE), the synthesis of the word stream by the mode's synthesizer, and the
    /// V4X file made from that stream.
    /// </summary>
    internal abstract class AbstractNY4EncodeAction
    {
        /// <summary>
        /// Chooses a scale table for every frame, ranks the frames by their error and sets how
        /// many of them may be sent as PCM.
        /// </summary>
        internal abstract void SortedEE(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, CNY4CBR_4BitDND_5BitDND_Mute_PCM.NY4EncodeParameter parameter, CancellationToken cancellationToken, IProgressHandler handler);

        /// <summary>
        /// The synthesizer of the mode for voices with software QIO.
        /// </summary>
        protected abstract AbstractSynthesize Synthesize_With_QIO_Element { get; }

        /// <summary>
        /// The synthesizer of the mode for voices without QIO.
        /// </summary>
        protected abstract AbstractSynthesize Synthesize_Without_QIO_Element { get; }

        internal bool SynthesizeWithQIO(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool bInterpolation, IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            return Synthesize_With_QIO_Element.Synthesize(source, bInterpolation, outputStreamProvider, cancellationToken);
        }

        internal bool SynthesizeWithoutQIO(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, bool bInterpolation, IOutputStreamProvider outputStreamProvider, CancellationToken cancellationToken)
        {
            return Synthesize_Without_QIO_Element.Synthesize(source, bInterpolation, outputStreamProvider, cancellationToken);
        }

        /// <summary>
        /// Makes the V4X file from the synthesized words and the QIO table. Returns the size in
        /// words and the file.
        /// </summary>
        internal Tuple<int, IEncodedSource> ExcuseWithQIO(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, CNY4CBR_4BitDND_5BitDND_Mute_PCM.NY4EncodeParameter parameter, V4xFileInfo format, bool bIsEnableEncryption, NY4EncodingConfigure configure)
        {
            var qioTable = source.voiceData.QIOTableVector?.ToArray() ?? new ushort[0];
            return Excuse(source, format, ToBytes(qioTable), configure);
        }

        /// <summary>
        /// Makes the V4X file from the synthesized words. Returns the size in words and the file.
        /// </summary>
        internal Tuple<int, IEncodedSource> ExcuseWithoutQIO(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, CNY4CBR_4BitDND_5BitDND_Mute_PCM.NY4EncodeParameter parameter, V4xFileInfo format, bool bIsEnableEncryption, NY4EncodingConfigure configure)
        {
            return Excuse(source, format, new byte[0], configure);
        }

        private static Tuple<int, IEncodedSource> Excuse(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, V4xFileInfo format, byte[] qioData, NY4EncodingConfigure configure)
        {
            // The words are stored little-endian, as the decoder reads them.
            var data = ToBytes(source.EncodedVector.ToArray());
            var v4xFile = FileOutputer.ExportV4X(source.voiceData.EncodeAudioSource, format, data, qioData, configure);
            return Tuple.Create(source.EncodedVector.Count, (IEncodedSource)v4xFile);
        }

        private static byte[] ToBytes(ushort[] words)
        {
            var bytes = new byte[words.Length * 2];
            Buffer.BlockCopy(words, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// The step of the scale table nearest to the difference, as a signed step index: the
        /// sign of the difference and the index of the step in the table row. On equal distance
        /// the smaller step is taken.
        /// </summary>
        protected short OptimumValue(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, short differential, int tableIndex, int bitCount)
        {
            var table = EncoderNY4.Scale[bitCount == 5 ? ScaleType.Bit5 : ScaleType.Bit4];
            var magnitude = Math.Abs((int)differential);
            var best = 0;
            for (var step = 1; step < table.GetLength(1); step++)
            {
                if (Math.Abs(magnitude - table[tableIndex, step]) < Math.Abs(magnitude - table[tableIndex, best]))
                {
                    best = step;
                }
            }
            return (short)(differential < 0 ? -best : best);
        }

        /// <summary>
        /// The frame search of the 5-bit mode (the counterpart of the 4-bit search of
        /// ADPCM4_NY4EncodeAction). Its table counts and details are not part of this source, so
        /// the 5-bit and PCM modes cannot be encoded here.
        /// </summary>
        protected bool Get5BitSortedEE(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, int frameSize, bool bIsEnableQIO, CancellationToken cancellationToken, IProgressHandler handler)
        {
            throw new NotSupportedException("The NY4 5-bit frame search is not part of this library.");
        }
    }
}
