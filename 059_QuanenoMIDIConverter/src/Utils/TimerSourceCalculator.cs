/*
 * Finds timer settings that make a sample recorded at one pitch play back at another.
 * CalculateTimerSource turns the pitch pair into a target sample rate with
 * Services.SampleRateConvert, tries each timer clock in TimerSourceDictionary, and packs the
 * chosen timer and its 8-bit offset into one value. SupportPitchRange calls it pitch by pitch,
 * outward from the base pitch. It stops once the needed rate leaves MinSampleRate to
 * MaxSampleRate, which gives how far a sample can be transposed.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Utils
{
    /// <summary>
    /// 計算NY6晶片修正音高時使用的TimerSource
    /// </summary>
    public static class TimerSourceCalculator
    {
        internal class TimerSourceResult
        {
            internal TimerSourceResult(bool hasTmrValue, bool overSampleRate, int timerSourceInfo)
            {
                HasBestTmrValue = hasTmrValue;
                OverPlaySampleRate = overSampleRate;
                TimerSourceInfo = timerSourceInfo;
            }

            /// <summary>
            /// 是否有最佳值
            /// </summary>
            internal bool HasBestTmrValue { get; }

            /// <summary>
            /// 播放時所需要的取樣率是否超出支援範圍
            /// </summary>
            internal bool OverPlaySampleRate { get; }

            /// <summary>
            /// TimerSource相關資訊
            /// </summary>
            internal int TimerSourceInfo { get; }
        }

        /// <summary>
        /// Bounds on the playback rate; a target rate outside them marks a result as
        /// OverPlaySampleRate.
        /// </summary>
        internal const double MaxSampleRate = 62500d;
        internal const double MinSampleRate = 3900d;

        /// <summary>
        /// For each timer, the offset is the clock divided by the target rate, minus 1, and it must
        /// lie between that timer's minimum and 255. With pitch bend, the first offset in 101 to
        /// 200 wins at once. Otherwise the smallest relative rounding error wins, with ties going
        /// to the later timer. At 16000, clock 8000000 gives 499 and is skipped, while 4000000
        /// gives 249 and 2000000 gives 124, both exact, so timer 2 wins. Clock 1000000 gives 61.5,
        /// an error of 0.5/62, and loses.
        /// </summary>
        internal static TimerSourceResult CalculateTimerSource(int pitch, int basePitch, int sampleRate, bool usePitchBend, bool findBestTmr = true)
        {
            var bestTmrSource = 0.999999;
            var bestTimerSource = 0;
            var bestOffset = 0;
            var sourceSampleRate = Services.SampleRateConvert(pitch, basePitch, sampleRate);
            foreach (var tmr in TimerSourceDictionary)
            {
                var offsetValue = (tmr.Value.Item1 / sourceSampleRate) - 1;
                //可修音值介於0~255
                if (offsetValue > 255 || offsetValue < tmr.Value.Item2)
                {
                    continue;
                }
                //使用音高彎折
                if (usePitchBend && offsetValue <= 200 && offsetValue >= 101)
                {
                    bestTimerSource = tmr.Key;
                    bestOffset = (int)Math.Round(offsetValue, MidpointRounding.AwayFromZero);
                    break;
                }

                var deltaValue = Math.Abs(Math.Round(offsetValue, MidpointRounding.AwayFromZero) - offsetValue) /
                                       Math.Round(offsetValue, MidpointRounding.AwayFromZero);
                if (!(deltaValue <= bestTmrSource))
                {
                    continue;
                }

                bestTmrSource = deltaValue;
                bestTimerSource = tmr.Key;
                bestOffset = (int)Math.Round(offsetValue, MidpointRounding.AwayFromZero);

                // With findBestTmr false, the first acceptable timer is kept.
                if (!findBestTmr)
                {
                    break;
                }
            }

            // The timer key goes in bits 8 to 10 and the rounded offset in bits 0 to 7, so timer 2
            // with offset 124 gives 636.
            var ny7TmrValue = (bestTimerSource << 8) & 0b11100000000 | (bestOffset & 0b11111111);
            var overPlaySampleRate = sourceSampleRate > MaxSampleRate || sourceSampleRate < MinSampleRate;


            // An offset of 0 means no timer qualified, so the result carries -1; the rate-range
            // flag is set in both cases.
            if (bestOffset != 0)
            {
                return new TimerSourceResult(true, overPlaySampleRate, ny7TmrValue);
            }


            return new TimerSourceResult(false, overPlaySampleRate, -1);

        }

        /// <summary>
        /// A loop length above 460 keeps only the base pitch. Otherwise pitches are tried upward to
        /// 119 and downward to 24, and each scan stops at the first pitch whose needed rate leaves
        /// the supported range. Only that flag decides the range, not whether a timer was found.
        /// </summary>
        public static MidiUsedPitch SupportPitchRange(int basePitch, int sampleRate, int loopLength)
        {
            //Type I
            var minUsedPitch = basePitch;
            var maxUsedPitch = basePitch;
            var finalSampleRate = sampleRate;

            if (loopLength > 460)
            {
                return new MidiUsedPitch(minUsedPitch, maxUsedPitch);
            }

            //Type II
            for (var highUsedPitch = basePitch; highUsedPitch <= 119; highUsedPitch++)
            {
                var convertResult = CalculateTimerSource(highUsedPitch, basePitch, finalSampleRate, false);
                if (convertResult.OverPlaySampleRate)
                {
                    break;
                }

                maxUsedPitch = highUsedPitch;

            }

            //Type III
            for (var lowUsedPitch = basePitch; lowUsedPitch >= 24; lowUsedPitch--)
            {
                var convertResult = CalculateTimerSource(lowUsedPitch, basePitch, finalSampleRate, false);
                if (convertResult.OverPlaySampleRate)
                {
                    break;
                }

                minUsedPitch = lowUsedPitch;
            }

            return new MidiUsedPitch(minUsedPitch, maxUsedPitch);
        }

        /// <summary>
        /// Maps each timer key to its clock, which is divided by the target rate, and to the
        /// smallest offset that timer accepts.
        /// </summary>
        private static readonly Dictionary<byte, Tuple<int, int>> TimerSourceDictionary = new Dictionary<byte, Tuple<int, int>>()
        {
            {0, Tuple.Create(8000000, 124)},
            {1, Tuple.Create(4000000, 62)},
            {2, Tuple.Create(2000000, 30)},
            {3, Tuple.Create(1000000, 15)}
        };
    }
}
