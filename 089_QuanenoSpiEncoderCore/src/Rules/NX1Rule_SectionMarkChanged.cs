/*
 * Excuse sets the voice section's ROM size to 0 and does not read the new mark flag.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// マーク追加処理規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionMarkChanged : AbstractSectionRule<bool, Voice_Section>
    {
        public NX1Rule_SectionMarkChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            Section.RomSize = 0;
        }
    }
}
