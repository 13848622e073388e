/*
 * When a section's optimizer type changes, this rule only clears that section's status. If
 * MultiChange is on, it also spreads the new type across the voice section list via
 * Sections_OptimizerRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Optimizer.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionOptimizerChanged : AbstractSectionRule<Quaneno.Core.NoiseFilterEqOptimizerType>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionOptimizerChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);

            // Lock stays true during the propagation call, so a nested Excuse on this instance
            // does not start it again.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_OptimizerRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
