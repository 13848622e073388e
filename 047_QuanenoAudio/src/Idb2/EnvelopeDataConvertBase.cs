/*
 * Base for converters that turn AD, sustain and release breakpoint lists into a firmware envelope.
 * It stores the wave mode, the three lists and the output path. Subclasses implement
 * ConvertToEnvelope and report the resulting ROM size. The constructor keeps the caller's list
 * references, so the helpers here, which insert and edit points, change the caller's lists.
 * EnvDataInterpolation is a static helper that splits long sloped segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Idb2
{
    public abstract class EnvelopeDataConvertBase
    {
        protected MetaData.PatchBase.SourceWaveMode SourceWaveMode;
        /// <summary>
        /// These empty lists are replaced by the constructor's arguments.
        /// </summary>
        protected List<EnvRawData> AdData = new List<EnvRawData>();
        protected List<EnvRawData> SustainData = new List<EnvRawData>();
        protected List<EnvRawData> ReleaseData = new List<EnvRawData>();
        protected string OutputFile;

        protected EnvelopeDataConvertBase(MetaData.PatchBase.SourceWaveMode sourceWaveMode, List<EnvRawData> adData, List<EnvRawData> sustainData, List<EnvRawData> releaseData, string outputFile)
        {
            SourceWaveMode = sourceWaveMode;
            AdData = adData;
            SustainData = sustainData;
            ReleaseData = releaseData;
            OutputFile = outputFile;
        }

        public abstract int EnvelopeRomSize { get; set; }

        public abstract void ConvertToEnvelope();


        /// <summary>
        /// Splits each sloped segment longer than maxTime into equal steps. Flat or short segments
        /// add only their start point, the last input point is appended once, and fewer than two
        /// points give an empty result. With maxTime 100, (0,0) to (250,100) gives three steps of
        /// 83 ticks and 33 levels each, by truncating division: (0,0), (83,33), (166,66), then
        /// (250,100).
        /// </summary>
        protected static IEnumerable<EnvRawData> EnvDataInterpolation(IList<EnvRawData> data, int maxTime)
        {
            var newData = new List<EnvRawData>();

            for (int i = 1; i < data.Count; ++i)
            {
                var deltaTime = data[i].Time - data[i - 1].Time;
                var deltaEnvVol = data[i].EnvValue - data[i - 1].EnvValue;

                var slope = (double)deltaEnvVol / (double)deltaTime;

                if ((deltaTime > maxTime) && (slope != 0.0))
                {
                    int numberOfPoint = (int)Math.Ceiling(deltaTime / (double)maxTime);

                    var stepTime = deltaTime / numberOfPoint;
                    var stepEnv = deltaEnvVol / numberOfPoint;


                    for (int j = 0; j < numberOfPoint; ++j)
                    {
                        newData.Add(new EnvRawData(data[i - 1].Time + stepTime * j, data[i - 1].EnvValue + stepEnv * j));
                    }

                    if (i == data.Count - 1)
                        newData.Add(new EnvRawData(data[i].Time, data[i].EnvValue));
                }
                else
                {
                    newData.Add(new EnvRawData(data[i - 1].Time, data[i - 1].EnvValue));

                    if (i == data.Count - 1)
                        newData.Add(new EnvRawData(data[i].Time, data[i].EnvValue));
                }
            }

            return newData;
        }

        protected void AppendInitialReleaseSection(ref List<EnvRawData> releaseData)
        {
            // Makes the release start at level 100. A start at 0 is raised to 100, and any other
            // start gets a new level-100 point 50 time units earlier.
            if (releaseData.First().EnvValue == 0)
                releaseData.First().EnvValue = 100;
            else if (releaseData.First().EnvValue != 100)
            {
                var c = releaseData.First().Time - 50;
                releaseData.Insert(0, new EnvRawData(c, 100));
            }

            // Every time is shifted so the release starts at zero: (1000,60),(1200,0) becomes
            // (0,100),(50,60),(250,0).
            var offset = releaseData.First().Time; // move to zero point

            foreach (var data in releaseData)
                data.Time -= offset;
        }

        protected void AppendHeadOnlyRelease()
        {
            // Applies only when no release exists and the wave is head-only. The release is the
            // last AD point followed by a fall to 0 over 50 time units, e.g. (800,70) then
            // (850,0).
            if ((ReleaseData.Count == 0) && (SourceWaveMode == MetaData.PatchBase.SourceWaveMode.HeadOnly)) {
                var i1 = new EnvRawData(AdData.Last().Time, AdData.Last().EnvValue);
                var i2 = new EnvRawData(AdData.Last().Time + 50, 0);
                ReleaseData.Add(i1);
                ReleaseData.Add(i2);
            }
        }
    }
}
