using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// QIO 訊號規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_SectionQIOSignalChanged : AbstractSectionRule<ChModeTypes>
    {
        /// <summary>
        /// Guards against re-entry while Sections_QioSignalRule pushes the value to other sections,
        /// since those changes can fire this rule again.
        /// </summary>
        protected bool Lock { get; private set; }

        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_SectionQIOSignalChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 修改規則
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            


            // 修改規則
            if (Lock == false && Project.Info.MultiChange.Value == true)
            {
                // 加鎖
                Lock = true;
                // 修改選取扇區
                GlobalRule.Sections_QioSignalRule(Section, Project.VoiceSection, Value);
                // 解鎖
                Lock = false;
            }
        }
    }
}
