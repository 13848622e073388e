/*
 * Serves per-sample frequency spectra of a sound file on demand, computing one block of FramSize
 * samples at a time and keeping recent blocks in a list cache. The indexer finds the block holding
 * a sample index. When the block is missing, it computes and caches it through
 * CalculateFrequencyAnalysis and then reads the row again. Each block is analysed with 512 extra
 * samples on each side, zero-filled past the file edges. GetRange analyses an arbitrary span
 * directly and returns one 512-value spectrum without touching the cache.
 */
using Quaneno.Audio.Encode.Util;
using System.Collections.Generic;

namespace Quaneno.QSound.Core
{
    internal class FFTSpectrum
    {
        /// <summary>
        /// Used two ways: as the largest number of cached blocks, and as the padding added to each
        /// analysis window, 512 samples before and 512 after.
        /// </summary>
        private const int _framBufferCount = 1024;
        internal QSoundFile File { get; }
        internal int FramSize { get; } = 4096;

        /// <summary>
        /// Each entry pairs a block number (sample index / FramSize) with that block's rows; the
        /// oldest entries sit first and are evicted first.
        /// </summary>
        private readonly List<KeyValuePair<int, float[][]>> _dataBuffer = new List<KeyValuePair<int, float[][]>>();

        internal FFTSpectrum(QSoundFile file)
        {
            File = file;
        }

        internal float[] this[int index]
        {
            get
            {
                // Block lookup: with FramSize 4096, index 10000 is block 2, and its row is 10000 %
                // 4096 = 1808.
                var buffer = CheckBuffer(index);
                if (buffer.Length > 0)
                    return buffer[index % FramSize];
                if (File.Samples == null || File.Samples.Count == 0)
                    return new float[512];

                _dataBuffer.Add(new KeyValuePair<int, float[][]>(index / FramSize, CalculateFrequencyAnalysis(index / FramSize)));

                while (_dataBuffer.Count > _framBufferCount)
                    _dataBuffer.RemoveAt(0);
                // The recursive call now finds the newly added block in the cache.
                return this[index];
            }
        }

        public float[] GetRange(int startAddress, int length)
        {
            short[] samples = new short[length + _framBufferCount];
            // The window starts 512 samples before startAddress; when that falls before the file
            // start, address clamps to 0 and time holds how many leading zero samples to leave.
            int temp = startAddress - 512;
            int address = temp < 0 ? 0 : temp;
            int time = temp < 0 ? -temp : 0;
            int count = address - time + samples.Length;

            if (address + count > File.Samples.Count)
                count = File.Samples.Count - address;

            if (count + time > samples.Length)
                count = samples.Length - time;
            System.Buffer.BlockCopy(File.Samples.ToArray(), address * 2, samples, time * 2, count * 2);
            var data = Algorithm.FFTSpectrum(samples, File.Format.SampleRate, new List<System.Tuple<int, int>>() { new System.Tuple<int, int>(0, length) });
            var result = data.Item2;

            float[] temps = new float[512];
            for (int i = 0; i < temps.Length; i++)
                temps[i] = (float)result[i];
            return temps;
        }

        private float[][] CheckBuffer(long index)
        {
            foreach (var pair in _dataBuffer)
                if (pair.Key == index / FramSize)
                    return pair.Value;
            return new float[0][];
        }

        private float[][] CalculateFrequencyAnalysis(int index)
        {
            int length = (File.Samples.Count <= FramSize ? File.Samples.Count : FramSize);
            short[] samples = new short[length + _framBufferCount];
            // Example: block 0 with length 4096 gives temp = -512, so the copy starts at sample 0
            // and lands 512 samples (1024 bytes) into the buffer, leaving the front zeroed.
            int temp = index * length - 512;
            int temp1 = temp + samples.Length;
            int sourceOffset = temp * 2;
            int targetOffset = 0;
            int byteCount = samples.Length * 2;

            if (temp < 0)
            {
                targetOffset = -temp * 2;
                sourceOffset = 0;
                byteCount = byteCount + (temp * 2);
            }
            if (temp1 >= File.Samples.Count)
                byteCount = byteCount - ((temp1 + 1 - File.Samples.Count) * 2);
            System.Buffer.BlockCopy(File.Samples.GetRange(sourceOffset / 2, byteCount / 2).ToArray(), 0, samples, targetOffset, byteCount);
            var data = Algorithm.FFTSpectrum(samples, File.Format.SampleRate);
            var result = data.Item2;
            // The spectrum result is read as consecutive 512-value rows, one per sample of the
            // block.
            float[][] buffers = new float[length][];
            for (int i = 0; i < length; i++)
            {
                buffers[i] = new float[512];
                for (int j = 0; j < buffers[i].Length; j++)
                    buffers[i][j] = (float)result[i * 512 + j];
            }
            return buffers;
        }
    }
}
