using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 噪音過濾器規則 for NY6
    /// </summary>
    internal class NY6Rule_InfNoiseFilterChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_InfNoiseFilterChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            if (Value)
                GlobalRule.Section_NoiseFilter_EnabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
            else
                GlobalRule.Section_NoiseFilter_DisabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
        }
    }
}
