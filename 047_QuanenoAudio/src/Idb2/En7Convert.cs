/*
 * Turns the attack/decay, sustain and release breakpoint lists held by the base class into
 * slope-and-target segments and writes them as an EN7 table through En7DataPrint.
 * ConvertToEnvelope runs the steps in a fixed order. It first synthesizes a head-only release,
 * then converts the AD and sustain lists, then forces the release list to end at zero, rebases it
 * to start at level 100 at time zero, and converts it last. ConvertEnvFormat rewrites each list's
 * points in place, so the caller's lists change too. The printer's byte count is kept as
 * EnvelopeRomSize.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Idb2
{
    internal class En7Convert : EnvelopeDataConvertBase
    {
        /// <summary>
        /// Raw times are divided by this and truncated, so 512 becomes 100 and 10 becomes 1.
        /// </summary>
        public double TimeBase = 5.12;

        public En7Convert(MetaData.PatchBase.SourceWaveMode sourceWaveMode, List<EnvRawData> adData, List<EnvRawData> sustainData, List<EnvRawData> releaseData, string outputFile)
            : base(sourceWaveMode, adData, sustainData, releaseData, outputFile)
        { }

        public override int EnvelopeRomSize { get; set; }

        public override void ConvertToEnvelope()
        {
            var envdatas = new List<EnvelopeData>();
            // Header flag: 1 when any sustain points exist, else 0.
            int sustain = (SustainData.Count == 0) ? 0 : 1;

            // Runs before AdData is converted in place, so the synthesized release copies the last
            // AD point in raw units, the same units the release list still uses.
            AppendHeadOnlyRelease();

            int adcount = 0, sustaincount = 0;
            if (AdData.Count != 0)
                adcount = ConvertEnvFormat(AdData, ref envdatas);
            if (SustainData.Count != 0)
                sustaincount = ConvertEnvFormat(SustainData, ref envdatas);

            if (ReleaseData.Last().EnvValue != 0)
                ReleaseData.Last().EnvValue = 0;   // 確保到達零點
            AppendInitialReleaseSection(ref ReleaseData);
            ConvertEnvFormat(ReleaseData, ref envdatas);

            // Read after ConvertEnvFormat has scaled AdData in place, so this is already on the
            // 0–255 scale.
            int initialValue = AdData[0].EnvValue;

            // The ROM size is read inside the using block, after every word has been printed.
            using (En7DataPrint print = new En7DataPrint(OutputFile)) {
                print.ExportEn7(sustain, adcount, sustaincount, initialValue, envdatas);
                EnvelopeRomSize = print.En7RomSize;
            }
        }

        /// <summary>
        /// Returns how many segments it appended to result; the caller writes these counts into the
        /// header as section numbers.
        /// </summary>
        private int ConvertEnvFormat(List<EnvRawData> inData, ref List<EnvelopeData> result)
        {
            if (inData.Count == 0)
                return 0;

            int count = 0;

            foreach (var envdata in inData)
            {
                // Levels of 100 or more saturate at 255, others scale by 2.55 and truncate, so 50
                // becomes 127.
                envdata.EnvValue = (envdata.EnvValue >= 100) ? 255 : (int)(envdata.EnvValue * 2.55);
                envdata.Time = (int)(envdata.Time / TimeBase);
            }

            // Extra time added to every later point. It grows by 2 at each segment shorter than
            // two ticks, so later segments keep their lengths but move right: times 0, 1, 10 give
            // segments 0–3 and 3–12.
            var offset = 0;
            for (int i = 0; i < inData.Count - 1; ++i)
            {
                // The clones carry the shifted times, so the list keeps its unshifted scaled
                // values.
                var currentPoint = inData[i].Clone();
                var nextPoint = inData[i + 1].Clone();

                // Equal times would give an infinite or undefined slope.
                if (nextPoint.Time - currentPoint.Time == 0)                            // 垂直線則跳過
                    continue;

                if (nextPoint.Time - currentPoint.Time < 2) {                           // 避免時間軸上兩個點重疊  
                    currentPoint.Time += offset;
                    offset += 2;                                                        // 這樣下一個點的時間軸就不是發生重疊
                    nextPoint.Time += offset;
                }
                else {
                    currentPoint.Time += offset;
                    nextPoint.Time += offset;
                }

                var dT = nextPoint.Time - currentPoint.Time;

                var slope = MathMethod.Slope(currentPoint, nextPoint);

                // A flat segment stores its duration in the target field, split into chunks of at
                // most 255: 600 ticks become 255, 255 and 90.
                if (slope == 0) {               // 水平線需特別處理
                    int remaining = dT;
                    while (remaining > 255) {
                        result.Add(new EnvelopeData(0, 255));
                        remaining -= 255;
                        count++;
                    }
                    result.Add(new EnvelopeData(0, remaining));
                    count++;
                    continue;
                }

                // The target is the next point's scaled level from the list, not from the shifted
                // clone.
                result.Add(new EnvelopeData(slope, inData[i + 1].EnvValue));
                count++;
            }

            return count;
        }
    }
}
