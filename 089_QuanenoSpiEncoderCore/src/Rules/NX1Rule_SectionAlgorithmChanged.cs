/*
 * Re-runs the dependent NX1 voice-section rules after an encoding algorithm change. Factor comes
 * first, then play speed from algorithm, factor and sample rate. Subband bandwidth, bandwidth,
 * subband bit rate, bit rate, mark, loop and QIO number follow, and the ROM size is reset to 0
 * last.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ボイスセクション方式変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionAlgorithmChanged : AbstractSectionRule<VoiceEncodingAlgorithm, Voice_Section>
    {
        public NX1Rule_SectionAlgorithmChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            NX1Rule.FactorRule(Section, true);
            // Sections without an NX1Option skip only the play speed update; the remaining rules
            // still run.
            NX1Option nx1 = Section.Options.GetOption<NX1Option>();
            if (nx1 != null)
            {
                // Runs after FactorRule, so the speed is computed from the factor as that rule
                // leaves it.
                nx1.PlaySpeed.Value = GlobalRule_NX1.GetPlaySpeed(nx1.Algorithm.Value, nx1.Factor.Value, Section.SampleRate);
            }
            NX1Rule.SubbandBandwidthRule(Section, false);
            //仕様なので、制限はしない。
            NX1Rule.BandwidthRule(Section);
            NX1Rule.SubbandBitRate(Section);
            //仕様なので、制限はしない。
            NX1Rule.BitRateRule(Section);
            NX1Rule.MarkRule(Section);
            NX1Rule.LoopRule(Section, false);
            NX1Rule.QioNumberRule(Section, false);
            Section.RomSize = 0;
        }
    }
}
