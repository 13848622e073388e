/*
 * Reacts to the project-wide Split switch being turned on or off by handing the whole voice
 * section list to one of two GlobalRule methods.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Info：Split[Enabled:bool] → NX1
    /// 開關切割功能
    /// </summary>
    class NX1Rule_InfSplitChanged : AbstractSectionRule<bool>
    {
        public NX1Rule_InfSplitChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            // The new bool Value picks the enable or disable rule, and both rules get
            // Project.Info.Split.Enabled as their second argument.
            if (Value)
            {
                GlobalRule.Section_Split_EnabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            }
            else
            {
                GlobalRule.Section_Split_DisabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            }
        }
    }
}
