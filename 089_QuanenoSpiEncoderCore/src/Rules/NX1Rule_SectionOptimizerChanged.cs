/*
 * Excuse resets the voice section's ROM size to 0 and does not read the new
 * NoiseFilterEqOptimizerType.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// EQオプティマイザ変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionOptimizerChanged : AbstractSectionRule<NoiseFilterEqOptimizerType, Voice_Section>
    {
        public NX1Rule_SectionOptimizerChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
