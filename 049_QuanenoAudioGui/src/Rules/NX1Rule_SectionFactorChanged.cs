/*
 * When a section's encoding factor changes, this rule reruns the NX1 bitrate, bandwidth and
 * subband bitrate rules for that section and then clears its status. If MultiChange is on, it
 * spreads the factor across the section list via Sections_NX1FactorRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Factor.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionFactorChanged : AbstractSectionRule<Quaneno.Core.VoiceEncodingFactor>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionFactorChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            // In this rule the dependent NX1 rules run before ClearSectionStatus rather than after
            // it.
            NX1Rule.BitRateRule(Section);
            NX1Rule.BandwidthRule(Section);
            NX1Rule.SubbandBitRateRule(Section);
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);


            // Lock stays true during the propagation call, so a nested Excuse on this instance
            // skips propagation.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_NX1FactorRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
