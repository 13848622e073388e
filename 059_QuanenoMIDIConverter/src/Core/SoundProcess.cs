/*
 * Holds one WAV file's samples as 16-bit values in OutputShortData and reshapes them in place. The
 * constructor decodes all of the file's sample bytes as little-endian pairs. Each later step
 * (resampling, amplitude envelope, noise filter) reads the current OutputShortData and replaces
 * it, so the steps build on one another in the order they are called. Sample rates and durations
 * always come from the original file's format, not from the processed data. Static helpers slice
 * sections, trim trailing silence, cross-fade loops and convert between bytes and shorts.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech.AudioFormat;

namespace Quaneno.MIDIConverter.Core
{
    internal class SoundProcess
    {
        private readonly WavFile _wavIn;

        internal SoundProcess(WavFile wav)
        {
            _wavIn = wav;
            var buffer = _wavIn.GetSectionData(0, _wavIn.SampleDatas.Length);
            OutputShortData = Byte2Short(buffer);
        }

        internal short[] OutputShortData { get; private set; }

        /// <summary>
        /// Returns an empty result and leaves the data untouched when no resampling is needed.
        /// Otherwise it pads a copy by AppendDataLength samples so that interpolation near the end
        /// has input to read.
        /// </summary>
        public ResampleDetailResult ResampleMethod(SubPatchDataBase subPatchDataBase, ResampleConfig config)
        {
            var resampleInfo = Services.GetResampleInfo(subPatchDataBase, config);
            if (!resampleInfo.IsResample)
            {
                return new ResampleDetailResult();
            }
            var sampleRate = resampleInfo.NewSampleRate;
            var loopStart = subPatchDataBase.LoopRange.StartIndex;
            var loopEnd = subPatchDataBase.LoopRange.EndIndex + 1;
            var shortBufferToList = OutputShortData.ToList();
            var resetShortBufferLength = shortBufferToList.Count;
            // When the loop runs to the last sample, the padding repeats the start of the loop so
            // the data continues as it would when looping; otherwise the padding is silence.
            if (loopEnd == OutputShortData.Length)
            {
                var temp = GetWaveSection(loopStart, loopEnd, OutputShortData);
                for (var i = 0; i < config.AppendDataLength; i++)
                {
                    shortBufferToList.Add(temp[i]);
                }
            }
            else
            {
                for (var i = 0; i < config.AppendDataLength; i++)
                {
                    shortBufferToList.Add(0);
                }
            }
            var factor = sampleRate / ((SpeechAudioFormatInfo)_wavIn.Format).SamplesPerSecond;
            var newLoopStart = (int)(loopStart * factor);
            var newLoopEnd = (int)(loopEnd * factor);
            // In LimitLoopMultiple mode, the scaled loop length is cut down to a multiple of
            // config.Multiple by moving the end. For example, a loop from 500 to 1510 with
            // Multiple 16 has length 1010, which is trimmed to 1008, so the end becomes 1508.
            if (config.ResampleMode == ResampleMode.LimitLoopMultiple && (newLoopEnd - newLoopStart) % config.Multiple != 0)
            {
                var newEnd = newLoopEnd - newLoopStart;
                newEnd -= (newLoopEnd - newLoopStart) % config.Multiple;
                newLoopEnd = newLoopStart + newEnd;
            }
            // Only resetShortBufferLength + 1 input positions are stepped, so the padding mostly
            // supplies the neighbour samples that interpolation reads past the original end.
            OutputShortData = Resample(shortBufferToList.ToArray(), factor, resetShortBufferLength + 1);
            // The loop end is clamped to the resampled length.
            if (newLoopEnd >= OutputShortData.Length)
            {
                newLoopEnd = OutputShortData.Length;
            }
            return new ResampleDetailResult(true, (int)sampleRate, OutputShortData.Length, newLoopStart, newLoopEnd);
        }

        /// <summary>
        /// Scales each sample by an envelope percentage interpolated at the sample's time in
        /// milliseconds. An empty node list is filled with a flat 100% line over the file's
        /// duration, and the caller's list is changed in place.
        /// </summary>
        public void WaveAmplitudeAdjustment(List<AmplitudeNode> amplitudeNodeList)
        {
            var buffer = OutputShortData;
            if (amplitudeNodeList.Count == 0)
            {
                amplitudeNodeList.Add(new AmplitudeNode(0, 100, AmplitudeNodeType.Line));
                amplitudeNodeList.Add(new AmplitudeNode(MidiEventHelper.SampleToTime(_wavIn.Format.SampleCount, ((SpeechAudioFormatInfo)_wavIn.Format).SamplesPerSecond - 1), 100, AmplitudeNodeType.Line));
            }
            var defAmplitudeNodeList = new List<AmplitudeNode>();
            if (defAmplitudeNodeList.Count == 0)
            {
                defAmplitudeNodeList.Add(new AmplitudeNode(0, 100, AmplitudeNodeType.Line));
                defAmplitudeNodeList.Add(new AmplitudeNode(amplitudeNodeList[amplitudeNodeList.Count - 1].Time, 100, AmplitudeNodeType.Line));
            }
            var buff = new List<short>();

            // Milliseconds per sample are based on the original rate minus one. The last node of
            // each list is pushed out by one sample step so that the final samples still fall
            // inside the envelope.
            var msPerSample = 1000.0 / (((SpeechAudioFormatInfo)_wavIn.Format).SamplesPerSecond - 1);
            defAmplitudeNodeList.Last().Time += msPerSample;
            amplitudeNodeList.Last().Time += msPerSample;
            for (var i = 0; i < buffer.Length; i++)
            {
                var sample = 0;
                // Zero samples stay zero without an envelope lookup.
                if (buffer[i] != 0)
                {
                    var pos = i * msPerSample;
                    var defPer = GetPercentage(defAmplitudeNodeList, pos);
                    // The reference envelope is a flat 100, so dividing by it turns a percentage
                    // into a gain. For example, 50 gives 0.5, and a sample of 1001 becomes 501
                    // after rounding half away from zero.
                    var per = GetPercentage(amplitudeNodeList, pos) / defPer;
                    if (buffer[i] > 0)
                    {
                        sample = (int)((buffer[i] * per) + 0.5);
                        // Results are clamped to the 16-bit range before the cast to short.
                        if (sample > 32767) sample = 32767;
                    }
                    else
                    {
                        sample = (int)((buffer[i] * per) - 0.5);
                        if (sample < -32768) sample = -32768;
                    }
                }
                buff.Add((short)sample);
            }
            OutputShortData = buff.ToArray();
        }
        public void NoiseFilter(string noiseFilterEqType)
        {
            var buffer = OutputShortData;
            OutputShortData = Algorithm.NoiseFilterEQ(buffer, ((SpeechAudioFormatInfo)_wavIn.Format).SamplesPerSecond, noiseFilterEqType);
        }

        #region 函数库
        /// <summary>
        /// Counts zero samples back from the end and copies what comes before them. Index 0 is
        /// never counted, so an all-zero buffer keeps one sample, and an empty one is returned as
        /// is.
        /// </summary>
        public static short[] RemoveZeroDataOfEnd(short[] inBuffer)
        {
            var index = 0;
            for (var i = inBuffer.Length - 1; i > 0; i--)
            {
                if (inBuffer[i] != 0) break;
                index++;
            }
            if (index == 0) return inBuffer;
            var len = inBuffer.Length - index;
            var buff = new short[len];
            for (var i = 0; i < len; i++)
            {
                buff[i] = inBuffer[i];
            }
            return buff;
        }
        /// <summary>
        /// Copies the samples in [startOffset, endOffset) into a new array of that length. A
        /// negative start pads the front with zeros, and an end past the buffer leaves the tail
        /// zero. For example, start -2 and end 3 on a 10-sample buffer give 0, 0, b0, b1, b2.
        /// Buffer.BlockCopy counts bytes, hence the factor of 2. Any copy failure is reported as
        /// error E0012.
        /// </summary>
        public static short[] GetWaveSection(long startOffset, long endOffset, short[] buffer)
        {
            var ret = new short[endOffset - startOffset];
            try
            {
                var startIndex = startOffset < 0 ? 0 : startOffset;
                var bIndex = startOffset < 0 ? -startOffset : 0;
                var offset = (endOffset > buffer.Length ? buffer.Length : endOffset) - startIndex;
                Buffer.BlockCopy(buffer, (int)(startIndex * 2), ret, (int)(bIndex * 2), (int)(offset * 2));
            }
            catch (Exception)
            {
                throw new Exception(MessageServices.GetMaessage(Collection.MidiErrorCode.E0012));
            }
            return ret;
        }

        /// <summary>
        /// Blends the loop's tail toward the audio just before the loop start so the wrap back is
        /// smooth. With loopStart 6 and loopEnd 10, crossLen is 4 and the coefficients are 0.75,
        /// 0.5, 0.25 and 0. Output 6 is then 0.75·d6 + 0.25·d2, and output 9 equals d5, the sample
        /// just before loopStart. Only samples 6 to 9 are returned.
        /// </summary>
        public static short[] Cross_Fade(short[] dataIn, int loopStart, int loopEnd)
        {
            var bufferSize = loopEnd;
            var newBuff = new short[bufferSize];
            for (var i = 0; i < bufferSize; i++)
            {
                newBuff[i] = dataIn[i];
            }
            var lag = false;
            var len = newBuff.Length;
            var attenuation = 1.0;
            var crossLen = len - loopStart;
            var fadeLevel = 1.0 / crossLen;
            // When the loop is longer than half the data, only loopStart samples lie before it.
            // The fade length then becomes loopStart, and the source blended in starts at index 0.
            if (len < 2 * crossLen)
            {
                crossLen = len - crossLen;
                fadeLevel = 1.0 / crossLen;
                lag = true;
            }
            var coef = new double[crossLen];
            var sampleIndex = 0;
            for (; sampleIndex < crossLen; sampleIndex++)
            {
                attenuation -= fadeLevel;
                if (attenuation < 0.0) attenuation = 0.0;
                coef[sampleIndex] = attenuation;
            }
            var outbf = new short[len];
            sampleIndex = 0;
            for (; sampleIndex < len - crossLen; sampleIndex++)
            {
                outbf[sampleIndex] = newBuff[sampleIndex];
            }
            if (lag)
            {
                for (; sampleIndex <= len - 1; sampleIndex++)
                {
                    double raise = newBuff[sampleIndex] * coef[sampleIndex - (len - crossLen)];
                    double fall = newBuff[sampleIndex - (len - crossLen)] * (1 - coef[sampleIndex - (len - crossLen)]);
                    double value = raise + fall;
                    outbf[sampleIndex] = (short)value;
                }
            }
            else
            {
                while (sampleIndex <= len - 1)
                {
                    double raise = newBuff[sampleIndex] * coef[sampleIndex - (len - crossLen)];
                    double fall = newBuff[sampleIndex - (crossLen)] * (1 - coef[sampleIndex - (len - crossLen)]);
                    double value = raise + fall;
                    outbf[sampleIndex] = (short)value;
                    sampleIndex++;
                }
            }
            return GetWaveSection(loopStart, loopEnd, outbf);
        }

        /// <summary>
        /// Decodes little-endian pairs: bytes 0x34, 0x12 give 0x1234. An odd trailing byte is
        /// dropped.
        /// </summary>
        public static short[] Byte2Short(byte[] inbuf)
        {
            var outbuf = new short[inbuf.Length / 2];
            for (var i = 0; i < outbuf.Length; i++)
                outbuf[i] = (short)(inbuf[i * 2] + (inbuf[i * 2 + 1] << 8));
            return outbuf;
        }

        /// <summary>
        /// Reverses Byte2Short, writing the low byte first.
        /// </summary>
        public static byte[] Short2Byte(short[] inbuf)
        {
            var outbuf = new byte[inbuf.Length * 2];
            for (var i = 0; i < inbuf.Length; i++)
            {
                outbuf[i * 2] = (byte)(inbuf[i] & 0xff);
                outbuf[i * 2 + 1] = (byte)((inbuf[i] & 0xff00) >> 8);
            }
            return outbuf;
        }

        /// <summary>
        /// Interpolates linearly between the first node at or after the given time and the node
        /// before it. For example, nodes (0 ms, 100) and (10 ms, 50) give 75 at 5 ms. A time before
        /// the first node takes that node's value, and a time past the last node gives 0.
        /// </summary>
        private double GetPercentage(List<AmplitudeNode> amplitudePoints, double time)
        {
            double per = 0;
            foreach (var point in amplitudePoints)
            {
                if (point.Time >= time)
                {
                    var i = amplitudePoints.IndexOf(point);
                    if (point.Time != time && (i - 1) >= 0)
                    {
                        var lastPoint = amplitudePoints[i - 1];
                        per = lastPoint.Percentage + ((point.Percentage - lastPoint.Percentage) * (time - lastPoint.Time) / (point.Time - lastPoint.Time));
                        break;
                    }
                    per = point.Percentage;
                    break;
                }
            }
            return per;
        }

        /// <summary>
        /// Performs linear interpolation in 12-bit fixed point: pos holds the input index times
        /// 4096. The step is 4096/factor, rounded; for example, factor 0.5 steps by 8192 and takes
        /// every second sample. If reading past the input raises an exception, the samples produced
        /// so far are returned.
        /// </summary>
        private static short[] Resample(short[] inData, double factor, int inCount)
        {
            var pos = 0L;
            var outData = new List<short>();
            var skipFraction = (int)(((1.0 / factor) * 4096.0) + 0.5);
            var end = pos + (4096L * inCount);

            try
            {
                while (pos < end)
                {
                    // high is the integer index and low the fraction that weights the next sample.
                    // For example, pos 6144 gives high 1 and low 2048, so the output is the
                    // average of samples 1 and 2.
                    long low = pos & 4095, high = pos >> 12;
                    long fir = inData[high], las = inData[high + 1];
                    fir = fir * (4096 - low);
                    las = las * low;
                    long val = fir + las;
                    outData.Add((short)(val >> 12));
                    pos += skipFraction;
                }
            }
            catch (Exception)
            {
                return outData.ToArray();
            }
            return outData.ToArray();
        }

        #endregion
    }
}
