using System;
using System.IO;
using System.Text;
using Quaneno.Audio.Wave.WaveCue;
using WaveFormat = NAudio.Wave.WaveFormat;

namespace Quaneno.Audio.Wave
{
    /// <summary>
    /// Writes a PCM RIFF "WAVE" file: "fmt ", "data" and, when there are cue points, "cue " and
    /// the "LIST" of their labels. The data is written as it comes; the sizes are set when the
    /// writer is closed, so the stream must be seekable. Closing the writer closes the stream.
    /// </summary>
    public class WaveFileWriter : IDisposable
    {
        private readonly Stream stream;
        private readonly BinaryWriter writer;
        private readonly WaveFormat format;
        private readonly WaveCueChunk cueChunk;
        private readonly byte[] labelList;
        private readonly long startPosition;
        private int dataSize;
        private bool closed;

        public WaveFileWriter(string filePath, WaveFormat format, WaveCuePoint[] cuePoints = null)
            : this(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), format, cuePoints)
        {
        }

        public WaveFileWriter(Stream stream, WaveFormat format, WaveCuePoint[] cuePoints)
        {
            this.stream = stream;
            this.format = format;
            this.cueChunk = cuePoints != null && cuePoints.Length > 0 ? new WaveCueChunk(cuePoints) : null;
            this.labelList = this.cueChunk == null ? null : CreateLabelList(cuePoints);
            this.writer = new BinaryWriter(stream, Encoding.ASCII);
            this.startPosition = stream.Position;
            WriteHeader(this.writer, (short)format.Channels, format.SampleRate, (short)format.BitsPerSample, 0, this.cueChunk, this.labelList);
        }

        /// <summary>
        /// Appends count bytes of data, from offset on.
        /// </summary>
        public void WriteData(byte[] data, int offset, int count)
        {
            this.writer.Write(data, offset, count);
            this.dataSize += count;
        }

        /// <summary>
        /// Appends count 16-bit samples, from the sample at offset on.
        /// </summary>
        public void WriteData(short[] samples, int offset, int count)
        {
            var bytes = new byte[count * 2];
            Buffer.BlockCopy(samples, offset * 2, bytes, 0, bytes.Length);
            this.WriteData(bytes, 0, bytes.Length);
        }

        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// Ends the data, writes the cue chunks, then writes the header again with the sizes.
        /// </summary>
        public void Dispose()
        {
            if (this.closed)
            {
                return;
            }
            this.closed = true;

            if ((this.dataSize & 1) != 0)
            {
                this.writer.Write((byte)0);
            }
            WriteCues(this.writer, this.cueChunk, this.labelList);
            this.writer.Flush();
            this.stream.Position = this.startPosition;
            WriteHeader(this.writer, (short)this.format.Channels, this.format.SampleRate, (short)this.format.BitsPerSample, this.dataSize, this.cueChunk, this.labelList);
            this.writer.Flush();
            this.stream.Dispose();
        }

        /// <summary>
        /// "RIFF" size "WAVE", the PCM "fmt " chunk and the "data" tag with its size; the RIFF size
        /// counts the cue chunks that follow the data.
        /// </summary>
        internal static void WriteHeader(BinaryWriter writer, short channels, int sampleRate, short bitsPerSample, int dataSize, WaveCueChunk cueChunk, byte[] labelList)
        {
            var blockAlign = (short)(channels * bitsPerSample / 8);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(4 + (8 + 16) + (8 + dataSize + (dataSize & 1)) + (cueChunk == null ? 0 : 8 + cueChunk.ChunkSize) + (labelList == null ? 0 : 8 + labelList.Length));
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));

            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write(channels);
            writer.Write(sampleRate);
            writer.Write(sampleRate * blockAlign);
            writer.Write(blockAlign);
            writer.Write(bitsPerSample);

            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataSize);
        }

        /// <summary>
        /// The "cue " chunk and the "LIST" of labels, each when present.
        /// </summary>
        internal static void WriteCues(BinaryWriter writer, WaveCueChunk cueChunk, byte[] labelList)
        {
            if (cueChunk != null)
            {
                writer.Write(Encoding.ASCII.GetBytes(WaveCueChunk.CHUNK_ID));
                cueChunk.Serialize(writer);
            }
            if (labelList != null)
            {
                writer.Write(Encoding.ASCII.GetBytes("LIST"));
                writer.Write(labelList.Length);
                writer.Write(labelList);
            }
        }

        /// <summary>
        /// Body of the "LIST" "adtl" chunk holding a "labl" entry (cue id, zero-ended text) for
        /// each cue point with a label; null when no cue point has one.
        /// </summary>
        internal static byte[] CreateLabelList(WaveCuePoint[] cuePoints)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("adtl"));
            var hasLabel = false;
            foreach (var cuePoint in cuePoints)
            {
                if (string.IsNullOrEmpty(cuePoint.Label))
                {
                    continue;
                }
                hasLabel = true;
                var labelBytes = Encoding.Default.GetBytes(cuePoint.Label + "\0");
                writer.Write(Encoding.ASCII.GetBytes("labl"));
                writer.Write(4 + labelBytes.Length);
                writer.Write(cuePoint.ID);
                writer.Write(labelBytes);
                if ((labelBytes.Length & 1) != 0)
                {
                    writer.Write((byte)0);
                }
            }
            writer.Flush();
            return hasLabel ? stream.ToArray() : null;
        }
    }
}
