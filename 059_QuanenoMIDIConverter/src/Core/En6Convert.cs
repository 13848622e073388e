using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Envelope table of the NY6 and IxbeZo families: a header with the section counts and the
    /// initial level, then one slope and target per section, levels 0-255.
    /// </summary>
    internal class En6Convert : AbstractEnvelopeDataConvert
    {
        internal En6Convert(List<EnvRawData> attackDecayData, List<EnvRawData> sustainData, List<EnvRawData> releaseData, EnvConfigure configure)
            : base(attackDecayData, sustainData, releaseData, configure)
        {
        }

        internal override int EnvelopeRomSize { get; set; }

        /// <summary>
        /// The sections are ordered AD, sustain, release, matching the counts in the header; the
        /// release always ends at level 0.
        /// </summary>
        internal override void ConvertToEnvelope()
        {
            var envData = new List<EnvelopeData>();

            AppendHeadOnlyRelease((int)this.Configure.EnvelopeDecayTime);

            var adCount = ConvertEnvFormat(this.AttackDecayData, envData);
            var sustainCount = ConvertEnvFormat(this.SustainData, envData);

            if (this.ReleaseData.Last().EnvValue != 0)
            {
                this.ReleaseData.Last().EnvValue = 0;
            }

            AppendInitialReleaseSection();
            ConvertEnvFormat(this.ReleaseData, envData);

            // Read after the conversion, so it is already the scaled 0..255 level.
            var initialValue = this.AttackDecayData[0].EnvValue;

            using (var print = new En6DataPrint(this.Configure.OutputStreamProvider))
            {
                print.ExportEnvelope(0, adCount, sustainCount, initialValue, envData);
                this.EnvelopeRomSize = print.RomSize;
            }
        }

        /// <summary>
        /// Scales the points in place from 0..100 to 0..255 and from milliseconds to envelope
        /// steps, then adds one section per rise or fall and holds of at most 255 steps for flat
        /// stretches. Returns the number of sections added.
        /// </summary>
        protected int ConvertEnvFormat(List<EnvRawData> inData, List<EnvelopeData> result)
        {
            if (inData.Count == 0)
            {
                return 0;
            }

            foreach (var rawData in inData)
            {
                rawData.EnvValue = rawData.EnvValue >= 100 ? 255 : (int)(rawData.EnvValue * 2.55);
                rawData.Time = (int)(rawData.Time / this.Configure.EnvelopeTimeBase);
            }

            var sectionCount = 0;
            var buffer = 0;
            for (var i = 0; i < inData.Count - 1; i++)
            {
                var fromData = inData[i].Clone();
                var toData = inData[i + 1].Clone();

                // Points on the same step make no section.
                if (toData.Time - fromData.Time == 0)
                {
                    continue;
                }

                // A gap under 2 steps is widened to 2, shifting this and every later point along.
                if (toData.Time - fromData.Time < 2)
                {
                    fromData.Time += buffer;
                    buffer += 2;
                    toData.Time += buffer;
                }
                else
                {
                    fromData.Time += buffer;
                    toData.Time += buffer;
                }

                var step = toData.Time - fromData.Time;
                var slope = MathMethod.Slope(fromData, toData);
                if (slope == 0)
                {
                    // A flat stretch stores its length as the target: 600 steps give 255, 255, 90.
                    var rest = step;
                    while (rest > 255)
                    {
                        result.Add(new EnvelopeData(0, 255, 256));
                        rest -= 255;
                        sectionCount++;
                    }
                    result.Add(new EnvelopeData(0, rest, 256));
                    sectionCount++;
                }
                else
                {
                    result.Add(new EnvelopeData(slope, inData[i + 1].EnvValue, 256));
                    sectionCount++;
                }
            }

            return sectionCount;
        }
    }

    /// <summary>
    /// Writes the NY6 envelope table as assembler text: three words per row.
    /// </summary>
    internal class En6DataPrint : AbstractEnvelopeDataPrint
    {
        internal En6DataPrint(ChangeNameOutputStreamProvider outputStreamProvider)
            : base(new ConvertTextWriter(new StreamWriter(outputStreamProvider.Open(outputStreamProvider.Name))))
        {
        }

        /// <summary>
        /// Header row: AD count, sustain count, initial level, each cut to its low byte; then per
        /// section the slope low byte, slope high byte and target.
        /// </summary>
        internal override void ExportEnvelope(int sustain, int adCount, int sustainCount, int initialValue, List<EnvelopeData> envData)
        {
            PrintCode((ushort)(adCount & 0xFF), (ushort)(sustainCount & 0xFF), (ushort)(initialValue & 0xFF));
            PrintComment(string.Format("initial Value: {0} AD Section Number: {1} Sustain Section Number: {2}", initialValue, adCount, sustainCount));
            foreach (var envelopeData in envData)
            {
                PrintCode((ushort)(envelopeData.Slope & 0xFF), (ushort)((envelopeData.Slope >> 8) & 0xFF), (ushort)(envelopeData.TargetValue & 0xFF));
                PrintComment("Target Value: " + envelopeData.TargetValue);
            }
        }
    }
}
