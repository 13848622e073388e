using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 初始化規則 for NY6
    /// </summary>
    internal class NY6Rule_Initialize : IRule
    {
        /// <summary>
        /// 專案設定
        /// </summary>
        protected VoiceSectionProject Project { get; }

        /// <summary>
        /// 實例化 規則
        /// </summary>
        /// <param name="project">專案設定</param>
        public NY6Rule_Initialize(VoiceSectionProject project)
        {
            // The project is held, not copied; Excuse works on the live instance.
            Project = project;
        }

        /// <summary>
        /// 執行規則
        /// </summary>
        public void Excuse()
        {
            // 初始化設定
            Project.Info.Initialize();
            // Info is initialised before the section list.
            Project.VoiceSection.Initialize();
        }
    }
}
