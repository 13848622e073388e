using System;
using System.IO;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Base writer of the Quaneno raw audio files (nyw, telrevan), the counterpart of
    /// RawAudioSourceReader: the derived file's chunks, then the wave format ("fmt "), the samples
    /// ("xdat") and the cue points ("cue "). Nothing is written until Dispose or Close.
    /// </summary>
    internal abstract class RawAudioSourceWriter : AudioSourceWriter
    {
        protected IRawAudioSource RawAudioSource { get; }

        /// <summary>
        /// Writes the info chunk and the chunks of the derived file.
        /// </summary>
        protected abstract void TryWrite();

        protected RawAudioSourceWriter(Stream outStream, IRawAudioSource rawAudioSource)
            : base(outStream, rawAudioSource)
        {
            this.RawAudioSource = rawAudioSource;
        }

        public override void Dispose()
        {
            try
            {
                this.TryWrite();
                this.WriteDataChunks();
            }
            catch (FormatException e)
            {
                throw new FormatException(e.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno raw audio source file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        public override void Close()
        {
            this.Dispose();
        }

        protected void WriteInfoChunk(IRiffFormatSerializable riffFormatSerializable)
        {
            this.WriteChunkBy(ChunkId.Info_Encrypt.GetDescription(), riffFormatSerializable);
        }

        /// <summary>
        /// The format chunk has the layout RawAudioSourceReader reads: tag, channels, rate, average
        /// bytes per second, block align and bits per sample.
        /// </summary>
        private void WriteDataChunks()
        {
            var format = this.RawAudioSource.Format;
            var samples = this.RawAudioSource.SampleDatas ?? new short[0];

            using (var formatStream = new MemoryStream())
            using (var formatWriter = new BinaryWriter(formatStream))
            {
                formatWriter.Write((short)format.EncodingFormat);
                formatWriter.Write((short)format.ChannelCount);
                formatWriter.Write(format.SamplesPerSecond);
                formatWriter.Write(format.AverageBytesPerSecond);
                formatWriter.Write((short)format.BlockAlign);
                formatWriter.Write((short)format.BitsPerSample);
                formatWriter.Flush();
                this.WriteChunkBy(ChunkId.WaveFormat.GetDescription(), new QuanenoRiffBytes(formatStream.ToArray()));
            }

            var data = new byte[samples.Length * 2];
            Buffer.BlockCopy(samples, 0, data, 0, data.Length);
            this.WriteChunkBy(ChunkId.Data_Encrypt.GetDescription(), new QuanenoRiffBytes(data));

            var cuePoints = this.RawAudioSource.CuePoints;
            if (cuePoints != null && cuePoints.Length > 0)
            {
                using (var cueStream = new MemoryStream())
                using (var cueWriter = new BinaryWriter(cueStream))
                {
                    new WaveCueChunk(cuePoints).Serialize(cueWriter);
                    cueWriter.Flush();
                    // Serialize starts with the chunk size, which the chunk header already holds.
                    var cue = cueStream.ToArray();
                    var body = new byte[cue.Length - 4];
                    Buffer.BlockCopy(cue, 4, body, 0, body.Length);
                    this.WriteChunkBy(ChunkId.WaveCue.GetDescription(), new QuanenoRiffBytes(body));
                }
            }
        }
    }
}
