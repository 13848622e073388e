/*
 * Computes 512-value spectra from a TelrevanFile's 16-bit samples, one spectrum per sample index.
 * The indexer works in blocks of 4096 samples. It searches a cache list for the block and, on a
 * miss, computes the block with CalculateFrequencyAnalysis. The new block is appended, the oldest
 * entries beyond 1024 blocks are evicted, and the lookup is repeated. GetRange computes one
 * spectrum over any span without caching. Both methods pad the window with 512 samples on each
 * side and zero-fill where the file has no data.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 頻譜分析
    /// </summary>
    public class Spectrum
    {
        /// <summary>
        /// 檔案
        /// </summary>
        public TelrevanFile File { get; }

        /// <summary>
        /// This is the maximum number of cached blocks; _framSize is the number of samples per
        /// block.
        /// </summary>
        private const int _framBufferCount = 1024;
        private readonly List<KeyValuePair<int, float[][]>> _dataBuffer = new List<KeyValuePair<int, float[][]>>();
        private const int _framSize = 4096;

        /// <summary>
        /// 建構函式
        /// </summary>
        /// <param name="file"></param>
        public Spectrum(TelrevanFile file) => File = file;

        /// <summary>
        /// 頻率表
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public float[] this[int index]
        {
            get
            {
                // On a hit, the spectrum is found at the index modulo the block size. For example,
                // index 10000 is block 2 at offset 1808.
                float[][] buffer = CheckBuffer(index);
                if (buffer.Length != 0)
                    return buffer[index % _framSize];
                else if (File == null)
                    return new float[512];
                else
                {
                    // With no file, or when a block computes to nothing, a zero-filled 512-value
                    // array is returned and nothing is cached.
                    float[][] block = CalculateFrequencyAnalysis(index / _framSize);
                    if (block.Length == 0)
                        return new float[512];
                    _dataBuffer.Add(new KeyValuePair<int, float[][]>(index / _framSize, block));
                    while (_dataBuffer.Count > _framBufferCount)
                        _dataBuffer.RemoveAt(0);
                    // This call finds the block just appended, which eviction keeps because it is
                    // the newest, so the recursion ends after one step.
                    return this[index];
                }
            }
        }

        /// <summary>
        /// Copies the samples from startAddress-512 to startAddress+length+512 into a zero-filled
        /// buffer and returns the first 512 values of FFTSpectrum over the span (0, length). For
        /// example, with startAddress 100 and length 2048, start is -412, so copying begins at
        /// sample 0 and lands at buffer offset 412.
        /// </summary>
        public float[] GetRange(int startAddress, int length)
        {
            short[] addData = new short[length + _framBufferCount];
            int start = startAddress - 512;
            int index = start < 0 ? 0 : start, add_index = start < 0 ? -start : 0, calLength = index - add_index + addData.Length;
            // These clamps keep the copy inside both the file and the buffer. BlockCopy offsets
            // are doubled because each short is two bytes.
            if (index + calLength > File.SampleDatas.Length)
                calLength = File.SampleDatas.Length - index;
            if (calLength + add_index > addData.Length)
                calLength = addData.Length - add_index;
            Buffer.BlockCopy(File.SampleDatas, index * 2, addData, add_index * 2, calLength * 2);
            double[] spectrum = Algorithm.FFTSpectrum(addData, File.Format.SamplesPerSecond, new List<Tuple<int, int>>() { new Tuple<int, int>(0, length) }, default).Item2;
            float[] result = new float[512];
            // FFTSpectrum's output is read as 512 values, one spectrum of 512 bins.
            for (var i = 0; i < result.Length; i++)
                result[i] = (float)spectrum[i];
            return result;
        }

        /// <summary>
        /// 取得暫存
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private float[][] CheckBuffer(long index)
        {
            // This is a linear search by block number; the sample index is divided by the block
            // size to find its block.
            foreach (var pair in _dataBuffer)
                if (pair.Key == index / _framSize)
                    return pair.Value;
            return new float[0][];
        }

        /// <summary>
        /// 計算頻率檔
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private float[][] CalculateFrequencyAnalysis(int index)
        {
            // A file shorter than one block uses its full length as the frame size, and block n
            // starts at sample n*frameSize.
            int frameSize = File.SampleDatas.Length <= _framSize ? File.SampleDatas.Length : _framSize;
            short[] addData = new short[frameSize + _framBufferCount];
            int start = index * frameSize - 512;
            int dataIndex = start < 0 ? 0 : start, add_index = start < 0 ? -start : 0, calLength = dataIndex - add_index + addData.Length;
            if (dataIndex + calLength > File.SampleDatas.Length)
                calLength = File.SampleDatas.Length - dataIndex;
            if (calLength + add_index > addData.Length)
                calLength = addData.Length - add_index;
            Buffer.BlockCopy(File.SampleDatas, dataIndex * 2, addData, add_index * 2, calLength * 2);
            // With no range list, FFTSpectrum's output is read as frameSize consecutive 512-value
            // spectra.
            double[] spectrum = Algorithm.FFTSpectrum(addData, File.Format.SamplesPerSecond, null, default).Item2;
            // One 512-value spectrum is read for each sample in the frame.
            float[][] result = new float[frameSize][];
            for (var i = 0; i < frameSize; i++)
            {
                result[i] = new float[512];
                for (var j = 0; j < result[i].Length; j++)
                    result[i][j] = (float)spectrum[i * 512 + j];
            }
            return result;
        }
    }
}
