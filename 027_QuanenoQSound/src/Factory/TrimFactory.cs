/*
 * Finds runs of near-silent samples, keeps them 256 samples clear of the buffer ends and of the
 * next run, zeroes them, and returns a start and end cue point per run. AnalyzeMute finds the
 * runs, and TrimMute clips or drops them. Trim then zeroes each remaining run and shifts the cue
 * positions by index.
 */
using Quaneno.Audio.Wave;
using WaveFormat = NAudio.Wave.WaveFormat;
using Quaneno.QSound.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using Quaneno.Audio.Wave.WaveCue;

namespace Quaneno.QSound.Factory
{
    class TrimFactory
    {
        public static List<WaveCuePoint> Trim(List<short> samples,WaveFormat format,TrimConfigure configure,int index)
        {
            List<TirmSection> muteCollection = AnalyzeMute(samples, format, configure);
            TrimMute(samples, format, muteCollection, configure);
            List<WaveCuePoint> cuesCollection = new List<WaveCuePoint>();
            int id = 0;
            foreach(var item in muteCollection)
            {
                FadeInOut(samples, item);
                // Cue ids run from 0 in pairs, start then end.
                cuesCollection.Add(new WaveCuePoint(id++, item.Start + index, item.Start + index));
                cuesCollection.Add(new WaveCuePoint(id++, item.End + index, item.End + index));
            }
            return cuesCollection;
        }

        private static List<TirmSection> AnalyzeMute(List<short> samples,WaveFormat format,TrimConfigure configure)
        {
            List<TirmSection> collection = new List<TirmSection>();
            int value = configure.GetVolumeRange(format.BitsPerSample);
            TirmSection section = new TirmSection();
            for (int i = 0; i < samples.Count; i++)
            {
                // End follows i while samples stay within the threshold. A louder sample closes
                // the run at i - 1 and starts the next one at i + 1, so adjacent loud samples give
                // runs of length 0 that are never kept.
                section.End = i;
                if (Math.Abs((int)samples[i]) <= value) continue;
                section.End = section.End - 1;
                if (configure.IsMatchMiniLength(format.SampleRate, section.Length))
                    collection.Add(section);
                section = new TirmSection { Start = i + 1 };
            }
            if (configure.IsMatchMiniLength(format.SampleRate, section.Length))
                collection.Add(section);
            return collection;
        }

        /// <summary>
        /// 修剪靜音段
        /// 主要修剪256以下的檔
        /// </summary>
        private static void TrimMute(ICollection samples, WaveFormat format, List<TirmSection> muteCollection,TrimConfigure configure)
        {
            // Runs are visited from last to first. samplesLength starts as the last index and then
            // becomes the start of the run just kept, so each run must end at least 256 samples
            // before the next one. Example: a run from 100 to 10000 is moved to start at 256,
            // length 9745.
            int samplesLength = samples.Count - 1;
            for (int i = muteCollection.Count - 1; i >= 0; i--)
            {
                if (muteCollection[i].Start < 256 && muteCollection[i].Start != 0)
                {
                    muteCollection[i].Start = 256;
                    if (!configure.IsMatchMiniLength(format.SampleRate, muteCollection[i].Length))
                    {
                        muteCollection.RemoveAt(i);
                        continue;
                    }
                }

                if (samplesLength != muteCollection[i].End && samplesLength - muteCollection[i].End < 256)
                {
                    muteCollection[i].End = samplesLength - 256;
                    if (!configure.IsMatchMiniLength(format.SampleRate, muteCollection[i].Length))
                    {
                        muteCollection.RemoveAt(i);
                        continue;
                    }
                }
                samplesLength = muteCollection[i].Start;
            }
        }

        private static void FadeInOut(IList<short> samples, TirmSection section)
        {
            // The whole run is set to zero, not ramped.
            for (int i = 0; i < section.Length; i++)
                samples[i + section.Start] = 0;
        }

        private class TirmSection
        {
            public TirmSection()
            {
                Start = 0;
                End = 0;
            }
            public int Start { get; set; }

            public int End { get; set; }

            public int Length
            {
                get
                {
                    // Bounds are inclusive: a new section with Start and End both 0 has length 1.
                    return End - Start + 1;
                }
            }
        }
    }
}
