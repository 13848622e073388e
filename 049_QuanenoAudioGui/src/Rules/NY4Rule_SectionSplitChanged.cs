/*
 * When a section's split flag changes, that section's mark rule runs first. Then the project split
 * and mark settings are recomputed and the section status is cleared. With MultiChange on, the
 * value is also passed to Sections_SplitRule, and the Lock flag blocks a nested run of that step
 * on this instance.
 */
using Quaneno.Audio.Gui.Core;

namespace Quaneno.Audio.Gui.Rules
{
    internal class NY4Rule_SectionSplitChanged : AbstractSectionRule<bool>
    {
        protected bool Lock { get; private set; }

        public NY4Rule_SectionSplitChanged(VoiceSectionProject project) : base(project){}
      
        public override void Excuse()
        {
            GlobalRule.Section_MarkRule(Section,Project.Info.Chip.Value,false);

            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);

            GlobalRule.Info_MarkRule(Project.VoiceSection, Project.Info);

            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            
            if (!this.Lock && Project.Info.MultiChange.Value)
            {
                this.Lock = true;

                GlobalRule.Sections_SplitRule(Section, Project.VoiceSection, this.Value);
                
                this.Lock = false;
            }
        }
    }

}
