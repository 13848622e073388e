/*
 * When a section's noise filter flag changes, this rule refreshes the Info noise filter state from
 * all sections, reruns the optimizer rule for the changed section, and clears its status. If
 * MultiChange is on, it spreads the flag via Sections_NoiseFilterRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：NoiseFilte.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionNoiseFilterChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionNoiseFilterChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);
            GlobalRule.OptimizerRule(Section);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // While Lock is true, a re-entrant Excuse on this instance skips propagation.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_NoiseFilterRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
