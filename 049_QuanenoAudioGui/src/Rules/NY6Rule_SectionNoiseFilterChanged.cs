/*
 * Reacts to a change of one section's noise-filter flag for NY6. It refreshes the noise-filter
 * info, clears the section's status and reruns the optimizer rule for that section. When
 * MultiChange is on, the value goes to Sections_NoiseFilterRule, and Lock stops a re-entrant run
 * on this instance from passing it on again.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 噪音過濾規則 for NY6
    /// </summary>
    internal class NY6Rule_SectionNoiseFilterChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 是否鎖定
        /// </summary>
        protected bool Lock { get; private set; }

        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_SectionNoiseFilterChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            // The optimizer rule runs after the status is cleared and before any other section is
            // changed.
            GlobalRule.OptimizerRule(Section);

            // 修改規則
            if (Lock == false && Project.Info.MultiChange.Value == true)
            {
                // 加鎖
                Lock = true;
                // 修改選取扇區
                GlobalRule.Sections_NoiseFilterRule(Section, Project.VoiceSection, Value);
                // 解鎖
                Lock = false;
            }
        }

    }

}
