/*
 * Turns a PCM or float wave into a 16-bit mono PCM wave. The stream overload reads every frame
 * through NAudio's WaveFileReader and maps each channel sample to -1..1 with ToUnit. It then
 * averages the channels, scales the result to a short, and writes a fresh 44-byte header followed
 * by the samples. NonClosingStream sits between the reader and the input, so disposing the reader
 * leaves the caller's stream open. The path overload only opens the files and hands them to the
 * stream overload.
 */
using System;
using System.IO;
using System.Text;

namespace Quaneno.Audio.Wave
{
    /// <summary>
    /// Converts wave files to the form the encoders take: 16-bit mono PCM at the same sample rate.
    /// </summary>
    internal static class WaveFileHandler
    {
        internal static void ChangeToQuanenoSupportedWaveFile(string inputFilePath, string outputFilePath)
        {
            using (var input = File.OpenRead(inputFilePath))
            using (var output = new FileStream(outputFilePath, FileMode.Create))
            {
                ChangeToQuanenoSupportedWaveFile(input, output);
            }
        }

        /// <summary>
        /// Reads a PCM (8, 16, 24 or 32-bit) or IEEE float (32 or 64-bit) wave from the input and
        /// writes it to the output as 16-bit mono PCM, the channels of each frame averaged. Only
        /// the "fmt " and "data" chunks are written. Neither stream is closed.
        /// </summary>
        internal static void ChangeToQuanenoSupportedWaveFile(Stream input, Stream output)
        {
            short[] samples;
            int sampleRate;
            using (var reader = new NAudio.Wave.WaveFileReader(new NonClosingStream(input)))
            {
                var format = reader.WaveFormat;
                var bytesPerSample = format.BitsPerSample / 8;
                var isFloat = format.Encoding == NAudio.Wave.WaveFormatEncoding.IeeeFloat;
                var frame = new byte[format.BlockAlign];
                // The reader's Length is the data size in bytes, so this is the frame count; 4000
                // bytes of stereo 16-bit audio (BlockAlign 4) gives 1000 samples.
                samples = new short[reader.Length / format.BlockAlign];
                for (var i = 0; i < samples.Length; i++)
                {
                    // A short last frame ends the loop and trims the array to the frames read so
                    // far, so the header's sizes match what is written.
                    if (reader.Read(frame, 0, frame.Length) < frame.Length)
                    {
                        Array.Resize(ref samples, i);
                        break;
                    }

                    var sum = 0.0;
                    for (var channel = 0; channel < format.Channels; channel++)
                    {
                        // Channels are interleaved in each frame, so channel n's sample starts n
                        // sample widths in.
                        sum += ToUnit(frame, channel * bytesPerSample, bytesPerSample, isFloat);
                    }
                    // Full scale maps to 32768, one past short.MaxValue, so 1.0 becomes 32767
                    // after the clamp; float samples beyond ±1 are clamped the same way.
                    samples[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(sum / format.Channels * 32768.0)));
                }
                sampleRate = format.SampleRate;
            }

            var dataSize = samples.Length * 2;
            var writer = new BinaryWriter(output, Encoding.ASCII);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size counts everything after this field: "WAVE", the 8-byte fmt header with
            // its 16 bytes, and the 8-byte data header with the samples; 1000 samples give 4 + 24
            // + 2008 = 2036.
            writer.Write(4 + (8 + 16) + (8 + dataSize));
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);
            // Format 1 is PCM, followed by one channel; the byte rate is two bytes per sample per
            // second and the block align is 2.
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(sampleRate);
            writer.Write(sampleRate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataSize);
            var bytes = new byte[dataSize];
            // Copies the shorts as raw bytes so they go out in one write.
            Buffer.BlockCopy(samples, 0, bytes, 0, dataSize);
            writer.Write(bytes);
            // The writer is flushed, not disposed, because disposing it would close the output
            // stream.
            writer.Flush();
        }

        /// <summary>
        /// One sample as a value from -1 to 1.
        /// </summary>
        private static double ToUnit(byte[] frame, int offset, int bytesPerSample, bool isFloat)
        {
            if (isFloat)
            {
                return bytesPerSample == 8 ? BitConverter.ToDouble(frame, offset) : BitConverter.ToSingle(frame, offset);
            }
            switch (bytesPerSample)
            {
                case 1:
                    // 8-bit PCM is unsigned with 128 as silence, so 0 gives -1 and 255 gives
                    // 127/128.
                    return (frame[offset] - 128) / 128.0;
                case 2:
                    return BitConverter.ToInt16(frame, offset) / 32768.0;
                case 3:
                    // The three little-endian bytes are packed into the top of an int so the sign
                    // bit lands in place; dividing by 2^31 then scales them like 32-bit PCM. Bytes
                    // 00 00 40 give 2^30, which is 0.5.
                    return ((frame[offset + 2] << 24) | (frame[offset + 1] << 16) | (frame[offset] << 8)) / 2147483648.0;
                default:
                    // Four-byte PCM.
                    return BitConverter.ToInt32(frame, offset) / 2147483648.0;
            }
        }

        /// <summary>
        /// Keeps the caller's stream open when the wave reader is disposed.
        /// </summary>
        private class NonClosingStream : Stream
        {
            private readonly Stream _inner;

            internal NonClosingStream(Stream inner)
            {
                _inner = inner;
            }

            public override bool CanRead => _inner.CanRead;
            public override bool CanSeek => _inner.CanSeek;
            public override bool CanWrite => false;
            public override long Length => _inner.Length;

            public override long Position
            {
                get => _inner.Position;
                set => _inner.Position = value;
            }

            /// <summary>
            /// There is nothing to flush, since writes are refused.
            /// </summary>
            public override void Flush()
            {
            }

            public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);

            public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);

            public override void SetLength(long value) => throw new NotSupportedException();

            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
