using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Turns the attack/decay, sustain and release points of one sample into the chip's envelope
    /// table; subclasses give the chip's table format.
    /// </summary>
    internal abstract class AbstractEnvelopeDataConvert
    {
        protected AbstractEnvelopeDataConvert(List<EnvRawData> attackDecayData, List<EnvRawData> sustainData, List<EnvRawData> releaseData, EnvConfigure configure)
        {
            this.AttackDecayData = attackDecayData;
            this.SustainData = sustainData;
            this.ReleaseData = releaseData;
            this.Configure = configure;
        }

        protected List<EnvRawData> AttackDecayData { get; }

        protected List<EnvRawData> SustainData { get; }

        protected List<EnvRawData> ReleaseData { get; }

        protected EnvConfigure Configure { get; }

        internal abstract int EnvelopeRomSize { get; set; }

        internal abstract void ConvertToEnvelope();

        /// <summary>
        /// Makes the release start at level 100 and time 0: a first point at 0 is lifted to 100,
        /// and any other level gets a 100 point inserted 50 time units earlier.
        /// </summary>
        protected void AppendInitialReleaseSection()
        {
            if (this.ReleaseData.First().EnvValue == 0)
            {
                this.ReleaseData.First().EnvValue = 100;
            }
            else if (this.ReleaseData.First().EnvValue != 100)
            {
                this.ReleaseData.Insert(0, new EnvRawData(this.ReleaseData.First().Time - 50, 100));
            }

            var offset = this.ReleaseData.First().Time;
            foreach (var data in this.ReleaseData)
            {
                data.Time -= offset;
            }
        }

        /// <summary>
        /// A head-only sample without release points gets a release that falls from its last
        /// attack/decay point to 0 within the given time.
        /// </summary>
        protected void AppendHeadOnlyRelease(int releaseTime)
        {
            if (this.ReleaseData.Count == 0 && this.AttackDecayData.Count != 0 && this.Configure.SourceWaveMode == SourceWaveMode.HeadOnly)
            {
                var last = this.AttackDecayData.Last();
                this.ReleaseData.Add(new EnvRawData(last.Time, last.EnvValue));
                this.ReleaseData.Add(new EnvRawData(last.Time + releaseTime, 0));
            }
        }
    }
}
