/*
 * Copies the section's NoiseFilter.Value, not the rule's own Value, into Optimizer.Enabled. The EQ
 * optimizer setting is therefore enabled exactly when the filter is on. ROM size is then reset to
 * 0.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ノイズフィルタ変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionNoiseFilterChanged : AbstractSectionRule<bool, Voice_Section>
    {
        public NX1Rule_SectionNoiseFilterChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            //仕様なので、制限はしない。
            Section.Optimizer.Enabled = Section.NoiseFilter.Value;
            Section.RomSize = 0;
        }
    }
}
