using System;
using System.IO;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Base reader of the Quaneno raw audio files (nyw, telrevan): the info chunk, the chunks of
    /// the derived file, then the wave format, sample data and cue chunks.
    /// </summary>
    internal abstract class RawAudioSourceReader : QuanenoRiffFileReader
    {
        protected abstract FormatException ErrorMessageException { get; }

        internal abstract IRawAudioSource RawAudioSource { get; }

        /// <summary>
        /// Reads the info chunk; false rejects the file.
        /// </summary>
        protected abstract bool ReadChunkInfo(RiffChunk chunk);

        /// <summary>
        /// Reads the chunks after the info chunk.
        /// </summary>
        protected abstract void ReadFile();

        internal AudioSourceFormat Format { get; private set; }

        internal short[] SampleDatas { get; private set; }

        internal WaveCuePoint[] CuePoints { get; private set; } = new WaveCuePoint[0];

        protected RawAudioSourceReader(string filePath, bool isReadFormat)
            : base(PrepareFormatFlag(filePath, isReadFormat))
        {
        }

        protected RawAudioSourceReader(Stream stream, bool isReadFormat, bool releaseStream)
            : base(PrepareFormatFlag(stream, isReadFormat), releaseStream)
        {
        }

        [ThreadStatic]
        private static bool pendingReadFormat;

        /// <summary>
        /// The base constructor reads the file before this constructor body runs, so the flag is
        /// handed over through a thread-static field.
        /// </summary>
        private static T PrepareFormatFlag<T>(T source, bool isReadFormat)
        {
            pendingReadFormat = isReadFormat;
            return source;
        }

        private bool? isReadFormat;

        /// <summary>
        /// Only the format is read; the sample data stays empty.
        /// </summary>
        private bool ReadFormatOnly => this.isReadFormat ?? (this.isReadFormat = pendingReadFormat).Value;

        protected override void Init()
        {
            RiffChunk infoChunk = null;
            foreach (var id in new[] { ChunkId.Info, ChunkId.Info_Encrypt })
            {
                if (this.Chunks.TryGetChunk(id.GetDescription(), out var findChunk))
                {
                    infoChunk = findChunk;
                }
            }

            if (infoChunk == null || this.ReadChunkInfo(infoChunk) == false)
            {
                throw this.ErrorMessageException;
            }

            try
            {
                this.ReadFile();
            }
            catch (FaultException<FileFormatErrorCode> exception)
            {
                throw new FaultException<FileFormatErrorCode>(exception.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
        }

        /// <summary>
        /// Reads the sub-chunks of a list chunk once and looks one of them up by id.
        /// </summary>
        protected bool SelectChunk(RiffChunk chunk, string id, out RiffChunk found)
        {
            found = null;
            if ((chunk.Chunks == null || chunk.Chunks.Count == 0) && this.ReadChunk(chunk) == false)
            {
                return false;
            }

            return chunk.Chunks.TryGetChunk(id, out found);
        }

        /// <summary>
        /// Reads the wave format ("fmt "), the samples (" dat" or "xdat") and the cue points
        /// ("cue ").
        /// </summary>
        protected void ReadDataChunk()
        {
            if (this.Chunks.TryGetChunk(ChunkId.WaveFormat.GetDescription(), out var formatChunk) == false)
            {
                throw this.ErrorMessageException;
            }

            var position = this.BinaryReader.BaseStream.Position;
            this.BinaryReader.BaseStream.Position = formatChunk.StreamPosition;
            var formatTag = this.BinaryReader.ReadInt16();
            var channels = this.BinaryReader.ReadInt16();
            var samplesPerSecond = this.BinaryReader.ReadInt32();
            var averageBytesPerSecond = this.BinaryReader.ReadInt32();
            var blockAlign = this.BinaryReader.ReadInt16();
            var bitsPerSample = this.BinaryReader.ReadInt16();
            this.BinaryReader.BaseStream.Position = position;

            byte[] data = null;
            foreach (var id in new[] { ChunkId.Data, ChunkId.Data_Encrypt })
            {
                if (this.Chunks.TryGetChunk(id.GetDescription(), out var dataChunk))
                {
                    data = this.GetChunkData(dataChunk);
                }
            }

            if (data == null || blockAlign <= 0)
            {
                throw this.ErrorMessageException;
            }

            this.Format = new AudioSourceFormat(
                formatTag == 1 ? System.Speech.AudioFormat.EncodingFormat.Pcm : (System.Speech.AudioFormat.EncodingFormat)formatTag,
                samplesPerSecond,
                bitsPerSample,
                channels,
                averageBytesPerSecond,
                blockAlign,
                data.Length / blockAlign);

            if (this.ReadFormatOnly)
            {
                this.SampleDatas = new short[0];
            }
            else
            {
                this.SampleDatas = new short[data.Length / 2];
                Buffer.BlockCopy(data, 0, this.SampleDatas, 0, this.SampleDatas.Length * 2);
            }

            if (this.Chunks.TryGetChunk(ChunkId.WaveCue.GetDescription(), out var cueChunk))
            {
                position = this.BinaryReader.BaseStream.Position;
                this.BinaryReader.BaseStream.Position = cueChunk.StreamPosition;
                this.CuePoints = new WaveCueChunk(this.BinaryReader).CuePoints;
                this.BinaryReader.BaseStream.Position = position;
            }
        }
    }
}
