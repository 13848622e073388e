using System.Linq;

using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 選取 規則 for NY5 or NY5+
    /// </summary>
    internal class IxbeZoRule_SectionIsSelectedChanged : AbstractSectionRule<bool>
    {
        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public IxbeZoRule_SectionIsSelectedChanged(VoiceSectionProject project) : base(project) { }

        /// <summary>
        /// 執行規則
        /// </summary>
        public override void Excuse()
        {
            // 計算容量
            Project.VoiceSection.SelectedRomSize = Project.VoiceSection.Items.Where(item => item.IsSelected.Value).Sum(item => item.RomSize);

        }
    }
}
