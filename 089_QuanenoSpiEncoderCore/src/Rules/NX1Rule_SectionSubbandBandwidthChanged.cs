/*
 * Re-applies NX1Rule.FactorRule to the voice section, with true as its second argument, then
 * resets the section's ROM size to 0.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ボイスセクションサブバンド周波数幅変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionSubbandBandwidthChanged : AbstractSectionRule<VoiceEncodingBandwidth, Voice_Section>
    {
        public NX1Rule_SectionSubbandBandwidthChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            NX1Rule.FactorRule(Section, true);
            Section.RomSize = 0;
        }
    }
}
