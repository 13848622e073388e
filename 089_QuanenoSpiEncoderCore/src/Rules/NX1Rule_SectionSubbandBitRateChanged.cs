/*
 * Passes the new subband bit rate Value to NX1Rule.SubbandFactor, then re-checks bit rate and
 * bandwidth in that order, and finally zeroes the ROM size.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ボイスセクションサブバンド転送レート変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionSubbandBitRateChanged : AbstractSectionRule<BitRateTypes, Voice_Section>
    {
        public NX1Rule_SectionSubbandBitRateChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            NX1Rule.SubbandFactor(Section, Value);
            NX1Rule.BitRateRule(Section);
            NX1Rule.BandwidthRule(Section);
            Section.RomSize = 0;
        }
    }
}
