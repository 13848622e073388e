/*
 * Turns the AD, sustain and release point lists into slope and target segments, then writes them
 * to the output file with a header and records how many ROM bytes were written. ConvertToEnvelope
 * first lets the base class adjust the lists, then converts AD, then sustain, keeping each
 * section's segment count for the header. It then zeroes the last release point, adds the initial
 * release point and converts the release list. ConvertEnvFormat rescales the raw points in place,
 * so values read from the lists afterwards are already on the 0–255 scale.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Idb2

{
    // 進行ADSR Section的編碼
    internal class En6Convert : EnvelopeDataConvertBase
    {
        /// <summary>
        /// Divisor for raw times, truncated to an int: a raw time of 100 becomes (int)(100 / 5.12)
        /// = 19.
        /// </summary>
        public double TimeBase = 5.12;

        public En6Convert(MetaData.PatchBase.SourceWaveMode sourceWaveMode, List<EnvRawData> adData, List<EnvRawData> sustainData, List<EnvRawData> releaseData, string outputFile)
            :base(sourceWaveMode,adData,sustainData,releaseData,outputFile)
        {

        }

        public override int EnvelopeRomSize { get; set; }

        // 將從External File Volume Envelope Generator取得的数值轉換為Idb Envelope Data
        public override void ConvertToEnvelope()
        {
            var envData = new List<EnvelopeData>();

            // AD Release Only 有時沒有Release 資料，或者只有一組Envelope
            AppendHeadOnlyRelease();
            
            // Counts output segments rather than raw points, and stays 0 when AdData is empty.
            var adCount = 0;
            if (AdData.Count != 0)
            {
                adCount = ConvertEnvFormat(AdData, ref envData);
            }

            var sustainCount = 0;
            if (SustainData.Count != 0)
            {
                sustainCount = ConvertEnvFormat(SustainData, ref envData);
            }

            // 補上最後一個 Release 交附目標值為 0
            if (ReleaseData.Last().EnvValue != 0)
            {
                ReleaseData.Last().EnvValue = 0 ;
            }

            // Runs after the last release point is zeroed, and passes the list by ref so the base
            // class can replace it.
            AppendInitialReleaseSection(ref ReleaseData);

            // 產生Release Section
            ConvertEnvFormat(ReleaseData, ref envData);

            // The initial value is taken from the first section that has data, since an empty
            // AdData is allowed for the count above.
            var initialValue = (AdData.Count != 0 ? AdData : SustainData.Count != 0 ? SustainData : ReleaseData)[0].EnvValue;

            // The using block disposes the printer, which closes the file; EnvelopeRomSize is read
            // before that.
            using (var en6Dataprint = new En6DataPrint(this.OutputFile))
            {
                en6Dataprint.ExportEn6(initialValue, adCount, sustainCount, envData);

                EnvelopeRomSize = en6Dataprint.En6RomSize;
            }
        }

        /// <summary>
        /// Appends one entry per step between neighbouring points (more for long flat steps) and
        /// returns how many it added; every raw point in inData is rescaled in place first.
        /// </summary>
        private int ConvertEnvFormat(List<EnvRawData> inData, ref List<EnvelopeData> result)
        {
            // no data
            if (inData.Count == 0)
            {
                return 0;
            }

            int sectionCount = 0;

            foreach (var rawData in inData)
            {
                // Levels of 100 or more map to 255; below that they scale by 2.55 and truncate, so
                // 50 becomes (int)127.5 = 127.
                if (rawData.EnvValue >= 100)
                {
                    rawData.EnvValue = 255;
                }
                else
                {
                    rawData.EnvValue = (int)(rawData.EnvValue * 2.55);
                }
                rawData.Time = (int)(rawData.Time / this.TimeBase);
            }

            var dataCount = inData.Count;

            var buffer = 0;

            for (int i = 0; i < dataCount-1; i++)
            {
                // Clones let the buffer shift change times for this pair without writing shifted
                // times back into inData.
                var fromData = inData[i].Clone();
                var toData = inData[i + 1].Clone();

                // Two points at the same time add no segment.
                if (toData.Time - fromData.Time == 0)continue;


                // A gap under 2 ticks is widened by 2, and the shift carries to later pairs: from
                // 10 to 11 with buffer 0 becomes 10 to 13, and the next pair starts 2 later.
                if (toData.Time - fromData.Time < 2)
                {
                    fromData.Time = fromData.Time + buffer;
                    buffer = buffer + 2;
                    toData.Time = toData.Time + buffer;
                }
                else  // NORMAL
                {
                    fromData.Time = fromData.Time + buffer;
                    toData.Time = toData.Time + buffer;
                }
                
                var step = toData.Time - fromData.Time ;
                var slope = MathMethod.Slope(fromData, toData);

                // A flat step is split into pieces of at most 255, and the second argument is the
                // length, not a level: a step of 600 adds 255, 255 and 90.
                if (slope == 0)
                {
                    var temp = step;
                    while (temp > 255)
                    {
                        result.Add(new EnvelopeData(0, 255));
                        temp = temp - 255;
                        sectionCount++;
                    }
                    result.Add(new EnvelopeData(0, temp));
                    sectionCount++;
                }
                else
                {
                    // A sloped step stores the next point's rescaled level as its target.
                    result.Add(new EnvelopeData(slope, inData[i + 1].EnvValue));
                    sectionCount++;
                }
            }
           
            return sectionCount;
        }
    }
}
