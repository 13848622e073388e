/*
 * Edits the 16-bit samples of one IdbWaveFileReader, held as OutputShortData. The constructor
 * decodes them once. ChangeLoopMultiple and WaveAmplitudeAdjustment each replace the array, so
 * their effects chain in call order, but both still take sample rate and sample count from the
 * reader. ChangeLoopMultiple records the new rate, length and loop bounds in ResampleInfo. The
 * static helpers convert bytes, cut sections, cross-fade loops and resample.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Idb2.MetaData;
using Quaneno.Audio.Idb2.Wave;
using Quaneno.Audio.Wave;
using NAudio.Wave;

namespace Quaneno.Audio.Idb2
{
    internal class SoundProcess
    {
        #region paraments

        private readonly IdbWaveFileReader _wavIn;

        public SoundProcess(IdbWaveFileReader wav)
        {
            _wavIn = wav;
            // Reads frames from 0 up to the reader's Length value and decodes them as
            // little-endian 16-bit values; the read stops early once the reader returns no bytes.
            byte[] byteData = _wavIn.GetSectionData(0, (int)_wavIn.Length); 
            OutputShortData = Byte2Short(byteData);           
            ResampleInfo = new ResampleInfo { IsResample = false };
        }

        public short[] OutputShortData { get; private set; }


        public ResampleInfo ResampleInfo { get; private set; }

        #endregion

        #region Change Loop Cycle
        /// <summary>
        /// Shrinks the loop to the next lower multiple of multipleN by resampling the whole wave
        /// with factor = rounded-down length / length. It does nothing when the patch has no loop,
        /// when the length already divides evenly, or when UsedWaveMode is 0.
        /// </summary>
        public void ChangeLoopMultiple(MetaData.PatchBase patchBase, int multipleN)
        {
            int loopLength = patchBase.LoopEnd - patchBase.LoopStart + 1;

            if (patchBase.HasLoop && (loopLength % multipleN != 0) && patchBase.UsedWaveMode != 0)
            {

                var newData = OutputShortData.ToList();
                int addMountToOriginData = newData.Count;

                // Pads multipleN samples so that Resample, which reads each position's right
                // neighbour, has data past the old end. When the loop ends the data, the pad is
                // the loop's first samples, so interpolation runs on into the loop start.
                // Otherwise the pad is zeros.
                if (patchBase.LoopEnd + 1 == OutputShortData.Count())
                {
                    var data = GetWaveSection(patchBase.LoopStart, patchBase.LoopEnd + 1, OutputShortData);
                    for (int i = 0; i < multipleN; i++)
                    {
                        newData.Add(data[i]);
                    }

                }
                else // insert zero;
                {
                    for (int i = 0; i < multipleN; i++)
                    {
                        newData.Add(0);

                    }
                }
                // resample


                int needResampleCount = loopLength - loopLength % multipleN;
                // Example: 44100 Hz, a 1000-sample loop and multipleN 16 leave remainder 8. That
                // keeps 992 samples, so the rate becomes 44100 * 992 / 1000 = 43747.2 Hz and
                // factor is 0.992.
                double needResampleSampleRate = (double)((long)_wavIn.WaveFormat.SampleRate * needResampleCount) / loopLength;
                double factor = needResampleSampleRate / _wavIn.WaveFormat.SampleRate;

                // The bounds are scaled and truncated toward zero, so start 500 and exclusive end
                // 1500 land near 496 and 1488.
                int tempLoopStart = (int)(patchBase.LoopStart * factor);
                int tempLoopEnd = (int)((patchBase.LoopEnd + 1) * factor);



                // Truncation can leave a length that is not a multiple, so the end is pulled back
                // to the lower multiple above the start.
                if ((tempLoopEnd - tempLoopStart) % multipleN != 0)
                {
                    int count = tempLoopEnd - tempLoopStart - (tempLoopEnd - tempLoopStart) % multipleN;
                    tempLoopEnd = tempLoopStart + count;

                }


                OutputShortData = Resample(newData.ToArray(), factor, addMountToOriginData + 1);


                if (tempLoopEnd >= OutputShortData.Length) tempLoopEnd = OutputShortData.Length;


                ResampleInfo.IsResample = true;
                ResampleInfo.NewSampleRate = (int)needResampleSampleRate;
                ResampleInfo.NewSampleCount = OutputShortData.Count();
                ResampleInfo.NewLoopStart = tempLoopStart;
                ResampleInfo.NewLoopEnd = tempLoopEnd;

            }
        }






        #endregion

        #region Amplitude Adjustment

        /// <summary>
        /// Scales each sample by the target envelope divided by the source envelope at that
        /// sample's time, both interpolated by GetPercentage. Empty lists are filled in place with
        /// a flat 100 envelope. Each call also moves the last node of both caller lists one
        /// interval later.
        /// </summary>
        public void WaveAmplitudeAdjustment(List<MetaData.AmplitudeNode> amplitudeNodeList, List<MetaData.AmplitudeNode> defaultOriginalAmplitudePoints)
        {

            
            short[] data = OutputShortData;

            if (amplitudeNodeList.Count == 0)
            {
                amplitudeNodeList.Add(new MetaData.AmplitudeNode(0, 100));
                amplitudeNodeList.Add(new MetaData.AmplitudeNode(UtilityMethod.SampleToTime((int)_wavIn.SampleCount, _wavIn.WaveFormat.SampleRate - 1), 100));
            }

            if (defaultOriginalAmplitudePoints.Count == 0)
            {
                defaultOriginalAmplitudePoints.Add(new MetaData.AmplitudeNode(0, 100));
                defaultOriginalAmplitudePoints.Add(new MetaData.AmplitudeNode(UtilityMethod.SampleToTime((int)_wavIn.SampleCount, _wavIn.WaveFormat.SampleRate - 1), 100));

            }

            var newData = new List<short>();

            // This is milliseconds per sample, taken over SampleRate - 1; at 1001 Hz, sample i
            // sits at i ms.
            double interval = (double)1000 / (_wavIn.WaveFormat.SampleRate - 1);
            // Past the last node GetPercentage returns 0, so moving that node later keeps the
            // final samples covered.
            defaultOriginalAmplitudePoints.Last().Time += interval;
            amplitudeNodeList.Last().Time += interval;

            for (int i = 0; i < data.Count(); i++)
            {
                int newDataWithPercentage = 0;
                if (data[i] != 0)
                {
                    double time = i * interval;
                    double percentageInOriginAmplitudePoints = GetPercentage(defaultOriginalAmplitudePoints, time);
                    double percentageAdjust = GetPercentage(amplitudeNodeList, time) / percentageInOriginAmplitudePoints;

                    // Example: target 50 over source 100 gives 0.5. Adding or subtracting 0.5
                    // before the truncating cast rounds 500.5 to 501 and -500.5 to -501, and
                    // results are clamped to the short range.
                    if (data[i] > 0)
                    {
                        newDataWithPercentage = (int)((data[i] * percentageAdjust) + 0.5);
                        if (newDataWithPercentage > 32767) newDataWithPercentage = 32767;
                    }
                    else
                    {
                        newDataWithPercentage = (int)((data[i] * percentageAdjust) - 0.5);
                        if (newDataWithPercentage < Int16.MinValue) newDataWithPercentage = Int16.MinValue;
                    }
                }

                newData.Add((System.Int16)newDataWithPercentage);
            }

            OutputShortData = newData.ToArray();

        }

        #endregion



        #region original

        /// <summary>
        /// The scan stops before index 0, so an all-zero buffer keeps one sample. The input array
        /// itself is returned when nothing is trimmed.
        /// </summary>
        public static short[] RemoveZeroDataOfEnd(short[] inBuffer)
        {
            var zeroDataCound = 0;
            for (int i = inBuffer.Count() - 1; i > 0; i--)
            {
                if (inBuffer[i] != 0)
                {
                    break;
                }
                zeroDataCound++;
            }
            if (zeroDataCound == 0)
            {
                return inBuffer;
            }
            int count = inBuffer.Count() - zeroDataCound;
            short[] data = new short[count];
            for (int i = 0; i < count; i++)
            {
                data[i] = inBuffer[i];
            }
            return data;
        }

        /// <summary>
        /// Copies [startOffset, endOffset). Any failure during the copy, such as an offset past the
        /// buffer, is rethrown as a plain Exception with a fixed message.
        /// </summary>
        public static short[] GetWaveSection(int startOffset, int endOffset, short[] buffer)
        {
            short[] midData = new short[endOffset - startOffset];
            try
            {
                for (int i = startOffset, j = 0; i < endOffset; i++, j++)
                {
                    midData[j] = buffer[i];
                }
            }
            catch (System.Exception)
            {
                throw new System.Exception("Get AD or SR Wave Section Fail.");
            }
            return midData;
        }

        /// <summary>
        /// Fades the loop's tail into the sound before it and returns only [loopStart, loopEnd).
        /// The fade covers the last N samples, where N is the loop length, or loopStart when fewer
        /// samples precede the loop. Each faded sample is mixed with the sample one loop length
        /// earlier, so the last loop sample equals the one just before loopStart.
        /// </summary>
        public static short[] Cross_Fade(short[] dataIn, int loopStart, int loopEnd)
        {
            short[] randomWave = new short[loopEnd];  
            for (int i = 0; i < loopEnd; i++)
            {
                randomWave[i] = dataIn[i];  
            }

         
            bool isTimesLoopOutOfRange = false;  
            int dataCount = randomWave.Length;  
            double middata = 1.0;    
            int sampleLoopCount = 0;  


            sampleLoopCount = dataCount - loopStart;
            double accuracy = 1.0 / sampleLoopCount;
            // Example: loopStart 100 and loopEnd 300 give a 200-sample loop but only 100 samples
            // before it, so N becomes 100 and this branch is taken.
            if (dataCount < (2 * sampleLoopCount))
            {
                sampleLoopCount = dataCount - sampleLoopCount;
                accuracy = 1.0 / sampleLoopCount;
                isTimesLoopOutOfRange = true;
            }

            double[] mixtureRatio = new double[sampleLoopCount];
            for (int i = 0; i < sampleLoopCount; i++)
            {
                middata = middata - accuracy;
                if (middata < 0) middata = 0;
                mixtureRatio[i] = middata;
            }

            short[] dataOut = new short[dataCount];
            for (int i = 0; i < dataCount - sampleLoopCount; i++)
            {
                dataOut[i] = randomWave[i];
            }
            if (isTimesLoopOutOfRange)
            {
                double dout = 0;
                for (int i = dataCount - sampleLoopCount; i <= dataCount - 1; i++)
                {
                    // In this branch dataCount - N is the loop length, so in the example samples
                    // 200..299 pair with 0..99 and sample 299 ends up equal to sample 99.
                    dout = (randomWave[i] * (mixtureRatio[i - (dataCount - sampleLoopCount)]))
                     + (randomWave[i - (dataCount - sampleLoopCount)] * (1.0 - mixtureRatio[i - (dataCount - sampleLoopCount)]));
                    dataOut[i] = (short)dout;
                }
                return GetWaveSection(loopStart, loopEnd, dataOut);
            }
            else
            {
                double dout = 0;
                int i = dataCount - sampleLoopCount;
                while (i <= dataCount - 1)
                {
                    dout = (randomWave[i] * (mixtureRatio[i - (dataCount - sampleLoopCount)]))
                     + (randomWave[i - sampleLoopCount] * (1.0 - mixtureRatio[i - (dataCount - sampleLoopCount)]));
                    dataOut[i] = (short)dout;
                    i++;
                }
                return GetWaveSection(loopStart, loopEnd, dataOut);
            }
        }

        /// <summary>
        /// 把byte陣列從little endien轉成short
        /// </summary>
        public static short[] Byte2Short(byte[] inbuf)
        {
            short[] data = new short[inbuf.Length / 2];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (short)(inbuf[i * 2] | inbuf[i * 2 + 1] << 8);
            }
            return data;
        }

        /// <summary>
        /// 把short回覆到原先的byte[]
        /// </summary>
        public static byte[] Short2Byte(short[] inbuf)
        {
            byte[] data = new byte[inbuf.Length * 2];
            for (int i = 0; i < inbuf.Length; i++)
            {
                data[i * 2] = (byte)(inbuf[i] & 0x00ff);
                data[i * 2 + 1] = (byte)((inbuf[i] & 0xff00) >> 8);
            }
            return data;
        }
        #endregion

        /// <summary>
        /// Interpolates linearly between the first node at or after time and the node before it. An
        /// exact hit or the first node returns its own percentage, and a time past every node
        /// returns 0. Example: nodes (0, 100) and (1000, 50) at time 500 give 75.
        /// </summary>
        private double GetPercentage(List<MetaData.AmplitudeNode> amplitudePoints, double time)
        {
            double percentage = 0;
            foreach (MetaData.AmplitudeNode amplitudePoint in amplitudePoints)
            {
                if (amplitudePoint.Time >= time)
                {
                    int currectIndex = amplitudePoints.IndexOf(amplitudePoint);

                    if (amplitudePoint.Time != time && currectIndex - 1 >= 0)
                    {

                        var nextAmplitudePoint = amplitudePoints[currectIndex - 1];
                        percentage = nextAmplitudePoint.Percentage + (amplitudePoint.Percentage - nextAmplitudePoint.Percentage) * (time - nextAmplitudePoint.Time) / (amplitudePoint.Time - nextAmplitudePoint.Time);
                        break;
                    }
                    else
                    {
                        percentage = amplitudePoint.Percentage;
                        break;
                    }

                }
            }
            return percentage;
        }


        /// <summary>
        /// Linear interpolation in 12-bit fixed point. The position advances by round(4096 /
        /// factor) per output sample; its top bits index the input and its low 12 bits weight that
        /// sample against the next one. Because of this, inData needs inCount + 1 entries.
        /// </summary>
        private static short[] Resample(short[] inData, double factor, int inCount)
        {
            long inOffset = 0;
            List<short> outputSampleRateList = new List<short>();
            // Factor 0.992 gives about 4129.5, truncated to a step of 4129.
            long deltaS = (int)((1 / factor) * 4096 + 0.5);
            long offsetW = inOffset + ((1L << 12) * inCount);

            while (inOffset < offsetW)
            {
                int nOffset = (int)(inOffset & 0xfff);
                int index = (int)(inOffset >> 12);

                short save1 = inData[index];
                int save2 = inData[index + 1];

                // A fraction of 1024 gives (3 * s1 + s2) / 4, and the shift floors negative
                // results.
                int temp1 = save1 * ((1 << 12) - nOffset);
                save2 = save2 * nOffset;

                int temp = temp1 + save2;
                outputSampleRateList.Add((short)(temp >> 12));

                inOffset += deltaS; //累加
            }

            return outputSampleRateList.ToArray();
        }

        /// <summary>
        /// Converts the source to Temp.wav in the source's folder. It then runs Pre_process2.exe
        /// from the External folder under ProgramDirectory with that file, the target path and a
        /// fixed third argument, with its window hidden, and blocks until it exits.
        /// </summary>
        private void PreProcess(string inSourceFileFullPath, string outTargetfileFullPath)
        {
            string tempFilePath = Path.GetDirectoryName(inSourceFileFullPath);
            string tempFileFullPath = tempFilePath + "\\Temp.wav";

            WaveFileHandler.ChangeToQuanenoSupportedWaveFile(inSourceFileFullPath, tempFileFullPath);

            ProcessStartInfo startinfo = new ProcessStartInfo(UtilityMethod.ProgramDirectory + "\\External\\Pre_process2.exe");
            string commandArguments = string.Format("\"{0}\" \"{1}\" \"{2}\"",
                                              tempFileFullPath, outTargetfileFullPath, "VALRATRA");
            startinfo.Arguments = commandArguments;

            startinfo.WindowStyle = ProcessWindowStyle.Hidden; // 在背景執行視窗會是隱藏
            using (Process soundconvert = new Process())  // 在using裡宣告 結束會自動Dispose
            {
                soundconvert.StartInfo = startinfo;
                soundconvert.Start();
                soundconvert.WaitForExit();
            }

        }


    }


}
