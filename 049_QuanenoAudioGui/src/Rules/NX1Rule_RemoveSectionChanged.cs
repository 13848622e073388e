/*
 * After a section is removed, recomputes the project Info's Loop, NoiseFilter, Split and Mark
 * states from the remaining voice sections. Only after those four Info rules have run does it
 * recalculate the ROM size of the voice section list.
 */
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Section：RemoveSection → Info
    /// 移除選擇Section
    /// </summary>
    class NX1Rule_RemoveSectionChanged : AbstractRule<Section>
    {
        public NX1Rule_RemoveSectionChanged(VoiceSectionProject project) : base(project) { }

        public override void Excuse()
        {
            GlobalRule.Info_LoopRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            GlobalRule.CalculateRomSize(Project.VoiceSection);
        }
    }
}
