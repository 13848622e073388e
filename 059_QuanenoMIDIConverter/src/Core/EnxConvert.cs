/*
 * Turns the attack-decay, sustain and release envelope points into a list of slope segments.
 * ConvertEnvFormat handles each section in turn, rescaling levels to the 0 to 0x7FFF range,
 * dividing times by the configured time base and appending segments for each pair of neighbouring
 * points. The segments, the initial level and the per-section segment counts then go to
 * EnxDataPrint for writing, and the printer's ROM size is kept afterwards.
 */
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class EnxConvert : AbstractEnvelopeDataConvert
    {
        internal EnxConvert(List<EnvRawData> adDatas, List<EnvRawData> sustainDatas, List<EnvRawData> releaseDatas, EnvConfigure configure)
            : base(adDatas, sustainDatas, releaseDatas, configure)
        {
            this._configure = configure;
        }

        internal int EnvelopeCount { get; private set; }

        internal override sealed int EnvelopeRomSize { get; set; }

        private readonly EnvConfigure _configure;

        private const int MaxEnvValue = 0x7FFF;
        private const int FixedPoint = 1;

        internal override void ConvertToEnvelope()
        {
            List<EnvelopeData> result = new List<EnvelopeData>();
            AppendHeadOnlyRelease(100);
            // The first attack-decay point sets the initial level, scaled like every other level:
            // 100 or more gives 0x7FFF, and 50 gives (int)(50 * 327.67) = 16383.
            int initialValue = MaxEnvValue;

            //--AD
            if (this.AttackDecayData.Count != 0)
            {
                if (this.AttackDecayData[0].EnvValue >= 100) initialValue = MaxEnvValue;
                else initialValue = (int)(this.AttackDecayData[0].EnvValue * 327.67);
            }
            int adAddress = 0;
            if (this.AttackDecayData.Count != 0)
                adAddress = this.ConvertEnvFormat(this.AttackDecayData, ref result);

            //--Sustain
            int sustainAddress = 0;
            if (this.SustainData.Count != 0)
                sustainAddress = this.ConvertEnvFormat(this.SustainData, ref result);

            //--Release
            int releaseAddress = 0;
            if (this.ReleaseData.Count != 0)
            {
                #region 重新寫入release終點值

                // The release section must end at level zero, so a nonzero final point is
                // overwritten before conversion.
                if (this.ReleaseData.Last().EnvValue != 0)
                    this.ReleaseData.Last().EnvValue = 0;

                #endregion
                releaseAddress = this.ConvertEnvFormat(this.ReleaseData, ref result);
            }

            this.EnvelopeCount = adAddress + sustainAddress + releaseAddress + 1;
            // EnxDataPrint's constructor takes a ChangeNameOutputStreamProvider, so
            // Configure.OutputStreamProvider must be one, and the printer writes to its fixed
            // Name.
            using (var envxProcess = new EnxDataPrint(this.Configure.OutputStreamProvider))
            {
                envxProcess.ExportEnvelope(releaseCount: releaseAddress, adCount: adAddress, sustainCount: sustainAddress, initialValue: initialValue
                    , envData: result);
                this.EnvelopeRomSize = envxProcess.RomSize;
            }
        }

        /// <summary>
        /// Returns the number of segments appended to result, or zero for an empty list. The
        /// scaling loop changes the EnvValue and Time of the items passed in, while the pair loop
        /// works on clones.
        /// </summary>
        private int ConvertEnvFormat(IList<EnvRawData> inData, ref List<EnvelopeData> result)
        {
            if (inData.Count == 0) return 0;
            int initialAddress = 0;
            foreach (var item in inData)
            {
                if (item.EnvValue >= 100) item.EnvValue = MaxEnvValue;
                else item.EnvValue = (int)(item.EnvValue * 327.67);
                // Time is truncated to whole units of the time base; for example, 250 with a base
                // of 10 gives 25.
                item.Time = (int)(item.Time / this._configure.EnvelopeTimeBase);
            }

            int appendSumTime = 0;
            for (int i = 0; i < inData.Count - 1; i++)
            {
                //轉換用的資料需要Clone出來, 否則會將原始資料也影響了
                var datai = inData[i].Clone();
                var datai1 = inData[i + 1].Clone();

                // Neighbouring points less than two units apart are spread out, and every later
                // point shifts by the same extra two. For example, times 5 and 6 become 5 and 8,
                // and the next pair then starts at 8.
                if (datai1.Time - datai.Time < 2)
                {
                    datai.Time += appendSumTime;
                    appendSumTime += 2;
                    datai1.Time += appendSumTime;
                }
                else
                {
                    datai.Time += appendSumTime;
                    datai1.Time += appendSumTime;
                }

                int diffTime = datai1.Time - datai.Time;
                double slope = MathMethod.Slope(datai, datai1);
                // A flat pair emits hold segments whose target field carries the duration, split
                // into chunks of at most 0x7FFF: a gap of 70000 gives 32767, 32767 and 4466.
                if (Math.Abs(slope) < Double.Epsilon)
                {
                    var subDiffTime = diffTime;
                    while (subDiffTime > MaxEnvValue)
                    {
                        result.Add(new EnvelopeData(0.0, MaxEnvValue, FixedPoint));
                        subDiffTime -= MaxEnvValue;
                        initialAddress++;
                    }
                    result.Add(new EnvelopeData(0.0, subDiffTime, FixedPoint));
                    initialAddress++;
                }
                else
                {
                    // The target is the next point's scaled level from the list itself, not from
                    // the time-shifted clone.
                    result.Add(new EnvelopeData(slope, inData[i + 1].EnvValue, FixedPoint));
                    initialAddress++;
                }
            }
            return initialAddress;
        }
    }
}
