/*
 * Resets the project's initial mode by calling Initialize on the project Info and then on its
 * voice section list.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// 初始化模式
    /// </summary>
    class NY2Rule_Initialize : IRule
    {
        protected VoiceSectionProject Project { get; }

        public NY2Rule_Initialize(VoiceSectionProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            this.Project.Info.Initialize();
            this.Project.VoiceSection.Initialize();
        }
    }
}
