/*
 * Reacts to the project-wide NoiseFilter switch being turned on or off by handing the whole voice
 * section list to one of two GlobalRule methods.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Info：NoiseFilte[Enabled:bool] → NX1
    /// </summary>
    class NX1Rule_InfNoiseFilterChanged : AbstractSectionRule<bool>
    {
        public NX1Rule_InfNoiseFilterChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            // The bool Value this rule was triggered with picks the enable or disable rule, and
            // both rules get Project.Info.NoiseFilter.Enabled as their second argument.
            if (Value)
            {
                GlobalRule.Section_NoiseFilter_EnabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
            }
            else
            {
                GlobalRule.Section_NoiseFilter_DisabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
            }
        }
    }
}
