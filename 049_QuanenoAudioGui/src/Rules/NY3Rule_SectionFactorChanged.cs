/*
 * On a section factor change under NY3, this rule only clears that section's status for the
 * current chip. No other section or Info setting is recomputed.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Factor.Value Changed → NY3
    /// </summary>
    class NY3Rule_SectionFactorChanged : AbstractSectionRule<Quaneno.Core.VoiceEncodingFactor>
    {
        public NY3Rule_SectionFactorChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
        }
    }
}
