/*
 * Recomputes project-wide settings for NY5-type chips after a section is removed. The AD5 and PCT
 * info rules also take the current chip, while the split and mark info rules take only the section
 * list and the info. The ROM size is recalculated last.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 移除規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_RemoveSectionChanged : AbstractRule<Section>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_RemoveSectionChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Info_AD5Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_PCTRule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);
            // Runs after all four info rules, so it works on the list as those rules left it.
            GlobalRule.CalculateRomSize(Project.VoiceSection);
        }
    }

}
