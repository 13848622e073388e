/*
 * Re-runs GlobalRule_NX1.Section_OptimizerRule over the whole project, not only this section, then
 * sets this section's ROM size to 0.
 */
namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// ボイスセクションループ再生変更規制クラスです。
    /// </summary>
    internal class NX1Rule_SectionPlayLoopChanged : AbstractSectionRule<bool, Voice_Section>
    {
        public NX1Rule_SectionPlayLoopChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule_NX1.Section_OptimizerRule(Project);
            Section.RomSize = 0;
        }
    }
}
