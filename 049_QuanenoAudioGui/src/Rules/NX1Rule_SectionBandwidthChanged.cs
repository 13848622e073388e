/*
 * When a section's encoding bandwidth changes, this rule clears that section's status and reruns
 * the chip's NX1 factor rule. It then reruns the NX1 factor and bitrate rules for that section. If
 * MultiChange is on, it spreads the value through Sections_BandwidthRule.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：Bandwidth.Value Changed → NX1
    /// </summary>
    class NX1Rule_SectionBandwidthChanged : AbstractSectionRule<Quaneno.Core.VoiceEncodingBandwidth>
    {
        protected bool Lock { get; private set; } = false;

        public NX1Rule_SectionBandwidthChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_NX1FactorRule(Section, Project.Info.Chip.Value);

            NX1Rule.FactorRule(Section, true);
            NX1Rule.BitRateRule(Section);



            // Lock stays true during the propagation call, so a re-entrant Excuse on this instance
            // cannot begin another round of propagation.
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true;

                GlobalRule.Sections_BandwidthRule(Section, Project.VoiceSection, Value);

                Lock = false;
            }
        }
    }
}
