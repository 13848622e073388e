using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.Audio.Wave
{
    /// <summary>
    /// Wave file reader that also gives the samples as 16-bit values and the cue points with their
    /// labels ("cue " chunk, labels from the "LIST" "adtl" "labl" chunks).
    /// </summary>
    public class WaveFileReader : NAudio.Wave.WaveFileReader
    {
        public WaveFileReader(string waveFile)
            : base(waveFile)
        {
            using (var stream = File.OpenRead(waveFile))
            {
                this.DataPosition = FindDataPosition(stream);
            }
        }

        public WaveFileReader(Stream inputStream)
            : this(inputStream, FindDataPosition(inputStream))
        {
        }

        private WaveFileReader(Stream inputStream, long dataPosition)
            : base(inputStream)
        {
            this.DataPosition = dataPosition;
        }

        /// <summary>
        /// Offset in the file (or stream) of the first byte of the "data" chunk's samples.
        /// </summary>
        public long DataPosition { get; }

        /// <summary>
        /// Walks the RIFF chunks from the current position to the "data" chunk and returns the
        /// offset of its first byte (-1 when there is none), then puts the stream back where it
        /// was so that the base reader reads the same header.
        /// </summary>
        private static long FindDataPosition(Stream stream)
        {
            var start = stream.Position;
            try
            {
                var reader = new BinaryReader(stream);
                var header = reader.ReadBytes(12);
                if (header.Length < 12 || Encoding.ASCII.GetString(header, 8, 4) != "WAVE")
                {
                    return -1;
                }

                while (stream.Position + 8 <= stream.Length)
                {
                    var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    var size = reader.ReadUInt32();
                    if (id == "data")
                    {
                        return stream.Position;
                    }
                    // Chunks are padded to an even size.
                    stream.Position += size + (size & 1);
                }
                return -1;
            }
            finally
            {
                stream.Position = start;
            }
        }

        /// <summary>
        /// Cue points of the file; empty when it has no cue chunk.
        /// </summary>
        public WaveCuePoint[] CuePoints
        {
            get
            {
                var cueChunk = this.ExtraChunks.FirstOrDefault(chunk => chunk.IdentifierAsString == WaveCueChunk.CHUNK_ID);
                if (cueChunk == null)
                {
                    return new WaveCuePoint[0];
                }

                var cuePoints = new WaveCueChunk(new BinaryReader(new MemoryStream(this.GetChunkData(cueChunk)))).CuePoints;
                var labels = this.ReadLabels();
                foreach (var cuePoint in cuePoints)
                {
                    if (labels.TryGetValue(cuePoint.ID, out var label))
                    {
                        cuePoint.Label = label;
                    }
                }
                return cuePoints;
            }
        }

        /// <summary>
        /// Reads up to count samples from the current position as 16-bit values: 16-bit PCM as it
        /// is, IEEE float scaled to the 16-bit range. Returns the number of samples read.
        /// </summary>
        public int Read(short[] data, int count)
        {
            var bytesPerSample = this.WaveFormat.BitsPerSample / 8;
            var buffer = new byte[count * bytesPerSample];
            var read = this.Read(buffer, 0, buffer.Length) / bytesPerSample;
            for (var i = 0; i < read; i++)
            {
                if (this.WaveFormat.Encoding == NAudio.Wave.WaveFormatEncoding.IeeeFloat)
                {
                    var value = bytesPerSample == 8 ? BitConverter.ToDouble(buffer, i * 8) : BitConverter.ToSingle(buffer, i * 4);
                    data[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(value * short.MaxValue)));
                }
                else if (bytesPerSample == 1)
                {
                    data[i] = (short)((buffer[i] - 128) << 8);
                }
                else
                {
                    // The two most significant bytes of a wider PCM sample.
                    data[i] = BitConverter.ToInt16(buffer, i * bytesPerSample + bytesPerSample - 2);
                }
            }
            return read;
        }

        /// <summary>
        /// Cue id to label text from the "labl" entries of the associated data lists.
        /// </summary>
        private Dictionary<int, string> ReadLabels()
        {
            var labels = new Dictionary<int, string>();
            foreach (var listChunk in this.ExtraChunks.Where(chunk => chunk.IdentifierAsString == "LIST"))
            {
                var data = this.GetChunkData(listChunk);
                if (data.Length < 4 || Encoding.ASCII.GetString(data, 0, 4) != "adtl")
                {
                    continue;
                }

                var position = 4;
                while (position + 8 <= data.Length)
                {
                    var id = Encoding.ASCII.GetString(data, position, 4);
                    var size = BitConverter.ToInt32(data, position + 4);
                    if (size < 0 || position + 8 + size > data.Length)
                    {
                        break;
                    }
                    if (id == "labl" && size >= 4)
                    {
                        var labelText = Encoding.Default.GetString(data, position + 12, size - 4).TrimEnd('\0');
                        labels[BitConverter.ToInt32(data, position + 8)] = labelText;
                    }
                    // Sub-chunks are padded to an even size.
                    position += 8 + size + (size & 1);
                }
            }
            return labels;
        }
    }
}
