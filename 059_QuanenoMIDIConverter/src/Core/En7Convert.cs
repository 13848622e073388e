using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// Envelope table of VALRATRA: two header words with the section counts, the sustain flag and the
    /// initial level, then two words per section; the sections are made as for NY6.
    /// </summary>
    internal class En7Convert : En6Convert
    {
        internal En7Convert(List<EnvRawData> attackDecayData, List<EnvRawData> sustainData, List<EnvRawData> releaseData, EnvConfigure configure)
            : base(attackDecayData, sustainData, releaseData, configure)
        {
        }

        internal override void ConvertToEnvelope()
        {
            var envData = new List<EnvelopeData>();
            // Flag written to the header; 1 only when sustain points exist.
            var sustain = this.SustainData.Count == 0 ? 0 : 1;

            AppendHeadOnlyRelease((int)this.Configure.EnvelopeDecayTime);

            var adCount = ConvertEnvFormat(this.AttackDecayData, envData);
            var sustainCount = ConvertEnvFormat(this.SustainData, envData);

            // The release must end at level 0.
            if (this.ReleaseData.Last().EnvValue != 0)
            {
                this.ReleaseData.Last().EnvValue = 0;
            }
            AppendInitialReleaseSection();
            ConvertEnvFormat(this.ReleaseData, envData);

            var initialValue = this.AttackDecayData[0].EnvValue;

            using (var print = new En7DataPrint(this.Configure.OutputStreamProvider))
            {
                print.ExportEnvelope(sustain, adCount, sustainCount, initialValue, envData);
                this.EnvelopeRomSize = print.RomSize;
            }
        }
    }

    /// <summary>
    /// Writes the VALRATRA envelope table as assembler text of 16-bit words.
    /// </summary>
    internal class En7DataPrint : AbstractEnvelopeDataPrint
    {
        internal En7DataPrint(ChangeNameOutputStreamProvider outputStreamProvider)
            : base(new ConvertTextWriter(new StreamWriter(outputStreamProvider.Open(outputStreamProvider.Name))))
        {
        }

        internal override void ExportEnvelope(int sustain, int adCount, int sustainCount, int initialValue, List<EnvelopeData> envData)
        {
            // Low 8 bits hold the AD count and bits 8-11 the low 4 bits of the sustain count.
            PrintCode((ushort)(((sustainCount & 0x0F) << 8) & 0x0F00 | (adCount & 0xFF)));
            PrintComment("AD Section Number:" + adCount + " Sustain Section Number:" + sustainCount);
            // Bit 11 is the sustain flag, bits 8-10 carry sustain-count bits 4-6, and the low byte
            // is the initial level.
            PrintCode((ushort)((sustain << 11) & 0x0800 | ((sustainCount & 0x70) >> 4) << 8 & 0x0700 | (initialValue & 0xFF)));
            PrintComment("Sustain :" + sustain + " Initial Value:" + initialValue);
            foreach (var d in envData)
            {
                // The first word holds the low 12 bits of the slope; the second the target in bits
                // 4-11 and slope bits 12-15 in bits 0-3.
                PrintCode((ushort)(d.Slope & 0x0FFF), (ushort)((d.TargetValue << 4) & 0x0FF0 | ((d.Slope & 0xF000) >> 12)));
                PrintComment("Target Value: " + d.TargetValue);
            }
        }
    }
}
