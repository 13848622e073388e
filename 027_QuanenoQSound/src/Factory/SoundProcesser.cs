/*
 * Applies editing operations to a loaded sound file's sample list in place: resampling,
 * equalizing, overall enhancement, compression, bass, noise and amplification. Each operation runs
 * a routine from Algorithm on a copy of the samples and writes the result back. It then sets the
 * format to mono at the resulting rate and marks the file changed. Every failure is rethrown as a
 * new Exception with the same message and the original as inner exception.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using Quaneno.QSound.Collection;
using Quaneno.QSound.Core;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Factory
{
    class SoundProcesser
    {
        /// <summary>
        /// Returns one ModifyCuePoint per cue holding its old and new offsets. Offsets scale by the
        /// rate ratio and truncate, so a cue at 1000 going from 44100 to 22050 Hz moves to 500.
        /// </summary>
        public static List<ModifyCuePoint> RESAMPLE(QSoundFile file,int sampleRate)
        {
            try
            {
                // Resampling runs first, so if it throws, neither the cues nor the samples have
                // changed yet.
                short[] samples = Algorithm.ReSampleRate(file.Samples.ToArray(), file.Format.SampleRate, sampleRate);
                WaveFormat format = new WaveFormat(sampleRate, 1);
                List<ModifyCuePoint> stack = new List<ModifyCuePoint>();
                foreach (WaveCuePoint cue in file.CuePoints)
                {
                    ModifyCuePoint item = new ModifyCuePoint(cue, (int)(cue.SampleOffset * (float)sampleRate / file.Format.SampleRate));
                    stack.Add(item);
                    cue.SampleOffset = item.NewValue;
                    cue.Position = item.NewValue;
                }
                file.Samples.Clear();
                file.Samples.AddRange(samples);
                file.Format = format;
                file.IsFileChange = true;
                return stack;
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 快速FFT
        /// </summary>
        public static FFTSpectrum FFT_SPECTRUM(QSoundFile file, int gain)
        {
            try
            {
                // Only builds the lazy spectrum cache; no analysis runs until it is indexed.
                return new FFTSpectrum(file);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }


        public static Boolean EQ_PROCESS(QSoundFile file, EQPoint[] items, int startIndex, int length)
        {
            try
            {
                // Splits 0 Hz to Nyquist into 1024 bins; at 44100 Hz each bin spans about 21.53
                // Hz. Bin i starts from the EQDataArray entry at the rounded frequency step * i.
                float step = file.Format.SampleRate / 2f / 1024;
                double[] Gains = new double[1024];

                for (int i = 0; i < Gains.Length; i++)
                {
                    int index = (int)(step * i + 0.5f);
                    Gains[i] = QEQCollection.EQDataArray[index].Gain;
                }
                foreach (EQPoint item in items)
                {
                    if (!item.Enabled || Math.Abs(item.Gain) < 0.00001)
                        continue;
                    float temp = item.Frequency;
                    // Bin indexes round up: 1000 Hz at 44100 Hz gives 1000 / 21.53 = 46.4, so bin
                    // 47; the ±5% band from 950 to 1050 Hz covers bins 45 through 49.
                    int index1 = (int)(temp / step) + (temp % step > 0 ? 1 : 0);
                    if (index1 >= Gains.Length)
                        continue;

                    // The centre bin is set to the point's gain, and the other bins in the band
                    // are multiplied by the ratio of the new centre gain to the old one.
                    double scale = item.Gain / Gains[index1];

                    temp = item.Frequency + item.Frequency * 0.05f;
                    int max = (int)(temp / step) + (temp % step > 0 ? 1 : 0);
                    temp = item.Frequency - item.Frequency * 0.05f;
                    int min = (int)(temp / step) + (temp % step > 0 ? 1 : 0);

                    for (int i = min; i <= max; i++)
                    {
                        if (i >= Gains.Length)
                            break;
                        if (i == index1)
                        {
                            Gains[index1] = item.Gain;
                            continue;
                        }
                        Gains[i] = Gains[i] * scale;
                    }
                }

                for (int i = 0; i < Gains.Length; i++)
                    Gains[i] = NYMath.DBConvertToValue(Gains[i]);
                short[] results = Algorithm.QEqualizerProcess(file.Samples.GetRange(startIndex, length).ToArray(), file.Format.SampleRate, Gains);
                for (int i = 0; i < results.Length; i++)
                    file.Samples[startIndex + i] = results[i];
                file.IsFileChange = true;
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public static void SOUND_PROCESS(QSoundFile file, ImproveSoundConfigure configure)
        {
            try
            {
                // Nothing changes when every stage is off. Otherwise the format takes the resample
                // rate when resampling is on, and IsProcess is set.
                if (configure.Enabled)
                {
                    short[] samples = file.Samples.Select(i => i).ToArray();
                    samples = Algorithm.SoundProcess(samples, file.Format.SampleRate,configure);
                    WaveFormat format = configure.ReSample.Enabled ? new WaveFormat(configure.ReSample.SampleRate, 1) : new WaveFormat(file.Format.SampleRate, 1);
                    file.Samples.Clear();
                    file.Samples.AddRange(samples);
                    file.IsProcess = true;
                    file.Format = format;
                    file.IsFileChange = true;
                }
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public static void COMPRESSOR_PROCESS(QSoundFile file, int offset, int length, CompressorItem item)
        {
            try
            {
                short[] samples = Algorithm.CompressorProcess(file.Samples.GetRange(offset, length).ToArray(), file.Format.SampleRate, item.Mode, item.Compress);
                WaveFormat format = new WaveFormat(file.Format.SampleRate, 1);
                for (int i = 0; i < samples.Length; i++)
                {
                    // Writes back as many samples as the compressor returned, starting at offset.
                    file.Samples[offset + i] = samples[i];
                }
                file.Format = format;
                file.IsFileChange = true;
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public static void QBASS_PROCESS(QSoundFile file, int offset, int length, QBassItem item)
        {
            try
            {
                // Up to 2048 samples after the range are passed as extra context, clamped to the
                // list end, but only the first length results are written back. Example: offset
                // 1000, length 500 and 2000 samples give 2548, clamped to 1000.
                int Length = length + 2048;
                Length = offset + Length < file.Samples.Count ? Length : file.Samples.Count - offset;
                short[] sample = Algorithm.QBassProcess(file.Samples.GetRange(offset, Length).ToArray(), file.Format.SampleRate, item.CenterFrequency, item.Bass);
                WaveFormat format = new WaveFormat(file.Format.SampleRate, 1);
                for(int i = 0; i < length; i++)
                {
                    file.Samples[offset + i] = sample[i];
                }
                file.Format = format;
                file.IsFileChange = true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        public static void QNOISE_PROCESS(QSoundFile file, int offset, int length, QNoiseItem item)
        {
            try
            {
                // Uses the same extended window as bass processing: up to 2048 extra trailing
                // samples go in, and only length samples are written back.
                int Length = length + 2048;
                Length = offset + Length < file.Samples.Count ? Length : file.Samples.Count - offset;
                short[] sample = Algorithm.QNoiseProcess(file.Samples.GetRange(offset, Length).ToArray(), file.Format.SampleRate, item.Ratio);
                WaveFormat format = new WaveFormat(file.Format.SampleRate, 1);
                for (int i = 0; i < length; i++)
                {
                    file.Samples[offset + i] = sample[i];
                }
                file.Format = format;
                file.IsFileChange = true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }


        public static void AMPLIFY_PROCESS(QSoundFile file, int offset, int length, AmplifyItem item)
        {
            try
            {
                // Uses the same extended window and length-sample write-back as bass processing.
                int Length = length + 2048;
                Length = offset + Length < file.Samples.Count ? Length : file.Samples.Count - offset;
                short[] sample = Algorithm.AmplifyProcess(file.Samples.GetRange(offset, Length).ToArray(), file.Format.SampleRate, item.Gain,item.NormalizeEnabled,item.Normalize);
                WaveFormat format = new WaveFormat(file.Format.SampleRate, 1);
                for (int i = 0; i < length; i++)
                {
                    file.Samples[offset + i] = sample[i];
                }
                file.Format = format;
                file.IsFileChange = true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
