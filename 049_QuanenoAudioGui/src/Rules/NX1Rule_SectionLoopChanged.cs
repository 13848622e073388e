/*
 * When a section's loop flag changes, this rule reruns that section's split and mark rules for the
 * chip. It then refreshes the Info loop, split and mark states from all sections and reruns the
 * optimizer rule over the section list. Finally it clears the section's status. If MultiChange is
 * on, it spreads the flag through Sections_LoopRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Loop.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionLoopChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionLoopChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.Section_SplitRule(Section, Project.Info.Chip.Value);
            GlobalRule.Section_MarkRule(Section, Project.Info.Chip.Value);

            GlobalRule.Info_LoopRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            // The optimizer rule is applied to the whole voice section list, not just the changed
            // section.
            GlobalRule.Section_OptimizerRule(Project.VoiceSection, Project.Info.Chip.Value);

            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // Lock is true only during propagation, so a re-entrant Excuse on this instance skips
            // it.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_LoopRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
