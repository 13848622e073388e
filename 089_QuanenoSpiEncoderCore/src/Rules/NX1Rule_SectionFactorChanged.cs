/*
 * After a factor change, re-applies the bit rate, bandwidth and subband bit rate rules to the
 * voice section in that order, then resets its ROM size to 0.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ボイスセクションファクタ変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor, Voice_Section>
    {
        public NX1Rule_SectionFactorChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            //仕様なので、制限はしない。
            NX1Rule.BitRateRule(Section);
            //仕様なので、制限はしない。
            NX1Rule.BandwidthRule(Section);
            NX1Rule.SubbandBitRate(Section);
            Section.RomSize = 0;
        }
    }
}
