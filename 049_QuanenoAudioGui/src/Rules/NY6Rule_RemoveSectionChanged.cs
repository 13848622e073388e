using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 移除 規則 for NY6
    /// </summary>
    internal class NY6Rule_RemoveSectionChanged : AbstractRule<Section>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_RemoveSectionChanged(VoiceSectionProject project) : base(project) { }


        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            // NY6 tracks noise filter at project level, so it is re-derived from the remaining
            // sections.
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);
            // ROM size is recomputed last, after the info rules.
            GlobalRule.CalculateRomSize(Project.VoiceSection);
        }
    }

}
