/*
 * After a section is removed, the project-level noise filter, split and mark settings are
 * recomputed from the voice section list, and then the ROM size is recalculated.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_RemoveSectionChanged : AbstractRule<Section>
    {

        public NY4Rule_RemoveSectionChanged(VoiceSectionProject project) : base(project){}

        public override void Excuse() 
        {
            // 移除section後，nx1 會自動重新計算功能項，因此撤除[功能關閉 - 移除section後，不需自動設定]2019/4/9
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);

            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);

            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            GlobalRule.CalculateRomSize(Project.VoiceSection);
        }
    }

}
