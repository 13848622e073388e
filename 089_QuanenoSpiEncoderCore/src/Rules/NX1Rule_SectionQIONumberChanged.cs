/*
 * Excuse sets the voice section's ROM size to 0 and does not read the new ChModeTypes value.
 */
using Quaneno.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ボイスセクションQIO設定変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionQIONumberChanged : AbstractSectionRule<ChModeTypes, Voice_Section>
    {
        public NX1Rule_SectionQIONumberChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
